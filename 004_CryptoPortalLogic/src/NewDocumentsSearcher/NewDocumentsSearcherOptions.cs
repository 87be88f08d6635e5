/*
 * Settings passed to INewDocumentsSearcher.Search: the configured SED2 organizations as a
 * read-only collection.
 */
using System.Collections.Generic;
using CryptoPortal.Logic.Models.Sed2;

namespace CryptoPortal.Logic.NewDocumentsSearcher
{
    public class NewDocumentsSearcherOptions
    {
        /// <summary>
        /// Настроенные организации
        /// </summary>
        public IReadOnlyCollection<Sed2Organization> Sed2Organizations { get; set; }
    }
}
