/*
 * Extended logging counts as on only when the global config exists and its nullable
 * EnableExtendedLog flag is true.
 */
using CryptoPortal.Logic;

namespace CryptoPortal.Helpers
{
    public sealed class ExtendedLogSettings : IExtendedLogSettings
    {
        #region Public Properties

        public bool IsEnabled => Global.Config?.EnableExtendedLog != null && (bool) Global.Config.EnableExtendedLog;

        #endregion
    }
}
