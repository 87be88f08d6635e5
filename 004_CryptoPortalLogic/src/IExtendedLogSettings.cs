/*
 * Switch that the processors check before writing their extended info lines.
 */
namespace CryptoPortal.Logic
{
    public interface IExtendedLogSettings
    {
        bool IsEnabled { get; }
    }
}
