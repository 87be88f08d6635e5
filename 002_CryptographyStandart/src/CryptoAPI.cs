/*
 * P/Invoke declaration of crypt32's CryptQueryObject, used by CRLContext to load a CRL from a
 * file. Every pointer argument is an IntPtr, so callers pass either IntPtr.Zero or the address of
 * a local. Because SetLastError is true, callers can read the failure code afterwards with
 * Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace CryptographyStandart
{
    /// <summary>
    /// Функции CryptoAPI (crypt32.dll, только Windows).
    /// </summary>
    internal static class CryptoAPI
    {
        [DllImport("crypt32.dll", CallingConvention = CallingConvention.Winapi,
                   CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool CryptQueryObject(
            uint dwObjectType,
            IntPtr pvObject,
            uint dwExpectedContentTypeFlags,
            uint dwExpectedFormatTypeFlags,
            uint dwFlags,
            IntPtr pdwMsgAndCertEncodingType,
            IntPtr pdwContentType,
            IntPtr pdwFormatType,
            IntPtr phCertStore,
            IntPtr phMsg,
            IntPtr ppvContext);
    }
}
