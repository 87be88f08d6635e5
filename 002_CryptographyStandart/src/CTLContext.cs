/*
 * Wraps a native certificate trust list context from CRYPT32. One constructor copies an existing
 * context handle and the other loads a CTL from a file; either way the object holds its own
 * reference. AddToStore passes that reference to a certificate store, and the finalizer releases
 * it. No other method releases it, so the reference lives until the object is finalized.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;



namespace CryptographyStandart
{
    public class CTLContext
    {
        readonly IntPtr hContext = IntPtr.Zero;

        [DllImport("CRYPT32.dll",
             CallingConvention = CallingConvention.Winapi,
             CharSet = CharSet.Auto,
             SetLastError = true)]
        internal static extern IntPtr CertDuplicateCTLContext(
             /*[In]*/   IntPtr pCrlContext);

        [DllImport("CRYPT32.dll", CallingConvention = CallingConvention.Winapi,
            CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool CertFreeCTLContext(IntPtr pCrlContext);

        [DllImport("crypt32.dll", CallingConvention = CallingConvention.Winapi,
                   CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool CertAddCTLContextToStore(
                                        [In] IntPtr hCertStore,
                                        [In]  IntPtr pCrlContext,
                                        [In]  uint dwAddDisposition,
                                        ref IntPtr ppStoreContext
                                        );

        /// <summary>
        /// The handle is duplicated rather than kept, so the caller still owns the context it
        /// passed in and must free it separately.
        /// </summary>
        public CTLContext(IntPtr Context)
        {
            this.hContext = CertDuplicateCTLContext(Context);
        }


        public unsafe CTLContext(String CTLFile)
        {
            // CryptQueryObject overwrites this value with the context it finds, through the
            // pointer passed as its last argument.
            IntPtr pUnknown = new System.IntPtr(0x2);

            GCHandle pinnedCertPath = GCHandle.Alloc(CTLFile, GCHandleType.Pinned);
            IntPtr pwszCertPath = pinnedCertPath.AddrOfPinnedObject();
            bool found = CryptoAPI.CryptQueryObject(1, // CERT_QUERY_OBJECT_FILE
                pwszCertPath,
                4, // CERT_QUERY_CONTENT_FLAG_CTL
                14, // CERT_QUERY_FORMAT_FLAG_ALL
                0,
                IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, new IntPtr(&pUnknown));
            // A missing file or one that is not a CTL leaves no context to take.
            if (!found)
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

            // Taking a duplicate and then freeing the queried context leaves exactly one
            // reference, and this object owns it.
            this.hContext = CertDuplicateCTLContext(pUnknown);

            CertFreeCTLContext(pUnknown);
        }

        public bool AddToStore(X509Store Store, uint AddDisposition, ref IntPtr StoreContext)
        {
            // The native call writes the added store context into StoreContext.
            return CertAddCTLContextToStore(Store.StoreHandle, this.hContext, AddDisposition, ref StoreContext);
        }

        /// <summary>
        /// hContext stays zero only if no context was assigned, and in that case nothing is freed.
        /// </summary>
        ~CTLContext()
        {
            if (this.hContext != IntPtr.Zero)
                CertFreeCTLContext(this.hContext);
        }
    }
}
