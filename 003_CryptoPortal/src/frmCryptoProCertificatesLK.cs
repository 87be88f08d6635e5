/*
 * Dialog for choosing a personal certificate: Init fills the grid from the current user's My store
 * and preselects the certificate whose serial number matches. CertificateOwner and
 * CertificateSerial start as the values passed to Init and change only when OK is confirmed with a
 * selection, so cancelling keeps them.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CryptographyInterface;
using CryptographyStandart;
using DevExpress.XtraEditors;

namespace CryptoPortal
{
    /// <summary>
    /// Выбор сертификата пользователя из личного хранилища (My) текущего пользователя.
    /// </summary>
    public class frmCryptoProCertificatesLK : XtraForm
    {
        private CertificateGridView certificateGridView;
        private SimpleButton sbOK;
        private SimpleButton sbCancel;

        public frmCryptoProCertificatesLK()
        {
            InitializeComponent();
        }

        public string CertificateOwner { get; private set; }

        public string CertificateSerial { get; private set; }

        /// <summary>
        /// Загружает сертификаты хранилища и выделяет текущий сертификат по серийному номеру.
        /// </summary>
        public void Init(string currentSubject, string currentSerial)
        {
            CertificateOwner = currentSubject;
            CertificateSerial = currentSerial;

            var certificates = new StandartCertificateStore(StoreName.My).GetCertificates(false);
            certificateGridView.LoadCertificates(certificates);

            // Serial numbers compare ignoring case; with no match nothing is selected.
            var current = certificates.FirstOrDefault(x => string.Equals(x.SerialNumber, currentSerial, StringComparison.OrdinalIgnoreCase));
            certificateGridView.ChoosedCertificates = current != null ? new[] { current } : new ICommonCertificate[0];
        }

        /// <summary>
        /// Handles both the OK button and a double-click in the grid, as wired in
        /// InitializeComponent.
        /// </summary>
        private void SbOK_Click(object sender, EventArgs e)
        {
            var certificate = certificateGridView.ChoosedCertificates.FirstOrDefault();
            // OK without a selection shows a warning and leaves the dialog open.
            if (certificate == null)
            {
                MessageBox.Show("Выберите сертификат", "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            CertificateOwner = certificate.SubjectName.ToString();
            CertificateSerial = certificate.SerialNumber;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            certificateGridView = new CertificateGridView();
            sbOK = new SimpleButton();
            sbCancel = new SimpleButton();
            SuspendLayout();

            certificateGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            certificateGridView.Location = new System.Drawing.Point(12, 12);
            certificateGridView.MultiSelect = false;
            certificateGridView.Name = "certificateGridView";
            certificateGridView.Size = new System.Drawing.Size(876, 409);
            certificateGridView.TabIndex = 0;
            certificateGridView.GridDoubleClick += SbOK_Click;

            sbOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbOK.Location = new System.Drawing.Point(732, 435);
            sbOK.Name = "sbOK";
            sbOK.Size = new System.Drawing.Size(75, 23);
            sbOK.TabIndex = 1;
            sbOK.Text = "ОК";
            sbOK.Click += SbOK_Click;

            sbCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbCancel.DialogResult = DialogResult.Cancel;
            sbCancel.Location = new System.Drawing.Point(813, 435);
            sbCancel.Name = "sbCancel";
            sbCancel.Size = new System.Drawing.Size(75, 23);
            sbCancel.TabIndex = 2;
            sbCancel.Text = "Отмена";

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = sbCancel;
            ClientSize = new System.Drawing.Size(900, 464);
            Controls.Add(sbCancel);
            Controls.Add(sbOK);
            Controls.Add(certificateGridView);
            Name = "frmCryptoProCertificatesLK";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Выбор сертификата пользователя";
            ResumeLayout(false);
        }
    }
}
