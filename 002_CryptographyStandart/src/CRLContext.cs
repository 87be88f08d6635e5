/*
 * Wraps a crypt32 certificate revocation list context, built either from a CRL file or from
 * encoded bytes, so it can be added to an X509Store. Both constructors leave hContext holding one
 * reference, and the finalizer releases it. The static GetInfo creates a temporary context, copies
 * CRL_INFO and each CRL_ENTRY into managed objects through Marshal.PtrToStructure, and frees the
 * context before returning. The private structs mirror the native layouts field by field, so their
 * order and field types must not change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CryptographyStandart
{
    /// <summary>
    /// Список отозванных сертификатов (CRL-контекст crypt32, только Windows). Держит свою копию
    /// контекста и освобождает её в финализаторе, как CTLContext.
    /// </summary>
    public class CRLContext
    {
        private const uint X509_ASN_ENCODING = 0x1;
        private const uint PKCS_7_ASN_ENCODING = 0x10000;
        private const uint CERT_STORE_ADD_REPLACE_EXISTING = 3;

        /// <summary>
        /// FILETIME is public because GetInfo passes its values to the CRLCertificateInfo and
        /// CRLInfo constructors.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FILETIME
        {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CRYPTOAPI_BLOB
        {
            public uint cbData;
            public IntPtr pbData;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CRL_CONTEXT
        {
            public uint dwCertEncodingType;
            public IntPtr pbCrlEncoded;
            public uint cbCrlEncoded;
            public IntPtr pCrlInfo;
            public IntPtr hCertStore;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CRL_INFO
        {
            public uint dwVersion;
            public IntPtr SignatureAlgorithmObjId;
            public CRYPTOAPI_BLOB SignatureAlgorithmParameters;
            public CRYPTOAPI_BLOB Issuer;
            public FILETIME ThisUpdate;
            public FILETIME NextUpdate;
            public uint cCRLEntry;
            public IntPtr rgCRLEntry;
            public uint cExtension;
            public IntPtr rgExtension;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CRL_ENTRY
        {
            public CRYPTOAPI_BLOB SerialNumber;
            public FILETIME RevocationDate;
            public uint cExtension;
            public IntPtr rgExtension;
        }

        /// <summary>
        /// The finalizer checks for zero because the runtime still finalizes an object whose
        /// constructor threw before hContext was assigned.
        /// </summary>
        internal readonly IntPtr hContext = IntPtr.Zero;

        [DllImport("crypt32.dll", CallingConvention = CallingConvention.Winapi, SetLastError = true)]
        private static extern IntPtr CertCreateCRLContext(uint dwCertEncodingType, byte[] pbCrlEncoded, uint cbCrlEncoded);

        [DllImport("crypt32.dll", CallingConvention = CallingConvention.Winapi, SetLastError = true)]
        private static extern IntPtr CertDuplicateCRLContext(IntPtr pCrlContext);

        [DllImport("crypt32.dll", CallingConvention = CallingConvention.Winapi, SetLastError = true)]
        private static extern bool CertFreeCRLContext(IntPtr pCrlContext);

        [DllImport("crypt32.dll", CallingConvention = CallingConvention.Winapi, SetLastError = true)]
        private static extern bool CertAddCRLContextToStore(IntPtr hCertStore, IntPtr pCrlContext, uint dwAddDisposition, IntPtr ppStoreContext);

        public unsafe CRLContext(string crlFilePath)
        {
            IntPtr pContext = IntPtr.Zero;
            // The string is pinned so that the address of its character buffer stays fixed while
            // CryptQueryObject reads the path.
            GCHandle pinnedPath = GCHandle.Alloc(crlFilePath, GCHandleType.Pinned);
            try
            {
                // On success, crypt32 writes the new CRL context pointer into pContext through the
                // last argument, which is the address of that local.
                if (!CryptoAPI.CryptQueryObject(1, // CERT_QUERY_OBJECT_FILE
                    pinnedPath.AddrOfPinnedObject(),
                    8, // CERT_QUERY_CONTENT_FLAG_CRL
                    14, // CERT_QUERY_FORMAT_FLAG_ALL
                    0,
                    IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, new IntPtr(&pContext)))
                {
                    throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                pinnedPath.Free();
            }

            // Duplicating and then freeing the queried context leaves exactly one reference, and
            // that reference is owned by this object and released in the finalizer.
            hContext = CertDuplicateCRLContext(pContext);
            CertFreeCRLContext(pContext);
        }

        public CRLContext(byte[] crlData)
        {
            hContext = CreateContext(crlData);
        }

        /// <summary>
        /// Добавить список в справочник (существующий заменяется).
        /// </summary>
        public bool AddToStore(X509Store store)
        {
            // Failure is reported only through the false return value, and no exception is thrown.
            // The store must already be open so that StoreHandle is valid.
            return CertAddCRLContextToStore(store.StoreHandle, hContext, CERT_STORE_ADD_REPLACE_EXISTING, IntPtr.Zero);
        }

        /// <summary>
        /// Прочитать из списка отозванные серийные номера (шестнадцатеричные, как X509Certificate2.SerialNumber)
        /// с датами отзыва, сдвинутыми на timeSpan, и даты ThisUpdate/NextUpdate.
        /// </summary>
        public static void GetInfo(byte[] crlData, ref CRLInfo crlInfo, TimeSpan timeSpan)
        {
            IntPtr pContext = CreateContext(crlData);
            try
            {
                // Both structures point into memory owned by crypt32, which stays valid only until
                // CertFreeCRLContext runs in the finally block. For this reason every serial
                // number and date is copied out inside the try block.
                CRL_CONTEXT context = (CRL_CONTEXT)Marshal.PtrToStructure(pContext, typeof(CRL_CONTEXT));
                CRL_INFO info = (CRL_INFO)Marshal.PtrToStructure(context.pCrlInfo, typeof(CRL_INFO));
                var certificates = new List<CRLCertificateInfo>((int)info.cCRLEntry);
                int entrySize = Marshal.SizeOf(typeof(CRL_ENTRY));
                for (int i = 0; i < info.cCRLEntry; i++)
                {
                    // The entries form a contiguous native array, so entry i starts at rgCRLEntry
                    // plus i times the marshaled size of CRL_ENTRY.
                    CRL_ENTRY entry = (CRL_ENTRY)Marshal.PtrToStructure(new IntPtr(info.rgCRLEntry.ToInt64() + i * entrySize), typeof(CRL_ENTRY));
                    byte[] serial = new byte[entry.SerialNumber.cbData];
                    Marshal.Copy(entry.SerialNumber.pbData, serial, 0, serial.Length);
                    // crypt32 keeps the serial number little-endian.
                    var serialHex = new StringBuilder(serial.Length * 2);
                    // The loop walks the bytes backwards to print them big-endian. For example,
                    // the stored bytes 0x2A, 0x01 become "012A".
                    for (int j = serial.Length - 1; j >= 0; j--)
                        serialHex.Append(serial[j].ToString("X2"));
                    certificates.Add(new CRLCertificateInfo(serialHex.ToString(), entry.RevocationDate, timeSpan));
                }
                // crlInfo is assigned only after every entry has been read, so if reading throws,
                // the caller's value stays unchanged.
                crlInfo = new CRLInfo(certificates, info.ThisUpdate, info.NextUpdate);
            }
            finally
            {
                CertFreeCRLContext(pContext);
            }
        }

        private static IntPtr CreateContext(byte[] crlData)
        {
            // A null crlData throws at Length before crypt32 is called. A zero return from crypt32
            // is turned into a Win32Exception that carries the last error code.
            IntPtr pContext = CertCreateCRLContext(X509_ASN_ENCODING | PKCS_7_ASN_ENCODING, crlData, (uint)crlData.Length);
            if (pContext == IntPtr.Zero)
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            return pContext;
        }

        ~CRLContext()
        {
            if (hContext != IntPtr.Zero)
                CertFreeCRLContext(hContext);
        }
    }
}
