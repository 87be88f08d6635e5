using CryptoPortal.Logic.Models.Sed2;
using System.Collections.Generic;

namespace CryptoPortal.Logic.Extensions.Sed2
{
    /// <summary>
    /// Функциональность по <see cref="Sed2Organization"/>
    /// </summary>
    public static class Sed2OrganizationExtensions
    {
        /// <summary>
        /// Возвращает список всех корректных конечных мест, где нужно проверить и создать директории
        /// </summary>
        /// <param name="sed2Organization"></param>
        public static IEnumerable<ISed2ClientInteractionEntity> GetAllClientInteractionEntitiesInCompany(this Sed2Organization sed2Organization)
        {
            // The organization itself comes first, followed by its specific users in their
            // existing order.
            List<ISed2ClientInteractionEntity> validTargetEntities = new List<ISed2ClientInteractionEntity> { sed2Organization };
            validTargetEntities.AddRange(sed2Organization.SpecificUsers);
            return validTargetEntities;
        }

    }
}
