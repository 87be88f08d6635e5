/*
 * Supplies the CertificateStoreManager base with stores backed by StandartCertificateStore, plus a
 * designer-style component container that Dispose releases.
 */
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using CryptographyInterface;

namespace CryptographyStandart
{
    public class StandartCertificateStoreManager : CertificateStoreManager
    {
        public StandartCertificateStoreManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a new store object on every call, and that object holds only the given name and
        /// location.
        /// </summary>
        protected override ICertificateStore GetStore(StoreName name, StoreLocation location)
        {
            return new StandartCertificateStore(name, location);
        }
        /// <summary>
        /// Created in InitializeComponent and disposed only when Dispose runs with disposing true.
        /// </summary>
        private IContainer components = null;
        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() =>
            components = new Container();

        #endregion Component Designer generated code
    }
}
