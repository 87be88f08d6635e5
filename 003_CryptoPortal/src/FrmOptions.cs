/*
 * A modal settings dialog that copies the values in Global.Config into its editors, lets the user
 * change them, and writes them back. The constructor fills the controls, and setting checkboxes
 * there fires their CheckedChanged handlers, so the dependent panels open already matching the
 * stored config. OK and the Cancel prompt both go through SaveConfig, which calls CheckFields
 * first and only writes when it returns an empty string. After a save, the config file is written,
 * reloaded into Global, and the log archive limit is pushed to NLogConfiguration. ConfigChanged
 * tells the caller whether the saved values differed from what was loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.Authentication;
using CryptoPortal.EMail;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Photon;
using DevExpress.XtraEditors;
using Pelsalio;

namespace CryptoPortal
{
    public partial class FrmOptions : XtraForm
    {
        private readonly IPhotonService _photonService;
        private readonly IAuthorizationService _authorizationService;
        private readonly IFormsFactory _formsFactory;
        private readonly NLogConfiguration _nLogConfiguration;

        /// <summary>
        /// Serial and subject of the chosen certificate, held between the certificate dialog and
        /// SaveConfig; SaveConfig saves the subject from here but the serial from
        /// tePC_CertificateNumer.
        /// </summary>
        private string _lkUserCertificateSerial;
        private string _lkUserCertificateSubject;
        /// <summary>
        /// Counts double-clicks on the login label; it goes back to 0 every third click, so it only
        /// ever holds 0, 1 or 2 between clicks.
        /// </summary>
        private int _unlockCounter;

        public FrmOptions(
            IFormsFactory formsFactory,
            IAuthorizationService authorizationService,
            IPhotonService photonService,
            NLogConfiguration nLogConfiguration)
        {
            _formsFactory = formsFactory ?? throw new ArgumentNullException(nameof(formsFactory));
            _authorizationService = authorizationService ?? throw new ArgumentNullException(nameof(authorizationService));
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _nLogConfiguration = nLogConfiguration ?? throw new ArgumentNullException(nameof(nLogConfiguration));

            // Controls must exist before the config values are copied into them, so
            // InitializeComponent has to run first.
            InitializeComponent();
            InitComponents();
            FillUiControlsValuesFromConfig();
        }

        /// <summary>
        /// Set only on the OK or "Yes, save" paths when the form differed from the config; it stays
        /// true even if SaveConfig then stops on a validation error.
        /// </summary>
        public bool ConfigChanged { get; private set; }

        /// <summary>
        /// Returns the first failing rule's message and switches to the tab that holds the bad
        /// field, or an empty string when every rule passes. The checks run in this order: log
        /// size, proxy host, SMTP login and password, mail addresses.
        /// </summary>
        public string CheckFields()
        {
            if (Convert.ToInt32(spinEdit1.EditValue) == 0)
            {
                xtraTabControl1.SelectedTabPage = xtraTabPage1;

                return "Максимальный размер файла лога не должен быть равным нулю";
            }

            // A proxy host is required only while the proxy checkbox is ticked; the port is not
            // checked here.
            if (ceProxy.Checked && string.IsNullOrEmpty(teProxyHost.Text))
            {
                xtraTabControl1.SelectedTabPage = xtraTabPage3;

                return "При подключении к proxy необходимо заполнить поле \"Хост\" или деактивировать чекбокс \"Использовать соединение через proxy\"";
            }

            // The SMTP credentials are checked only when mail is enabled as well, so a ticked auth
            // box with mail switched off passes.
            if (ceEnableMail.Checked && SMTP_needAuth.Checked)
            {
                if (string.IsNullOrEmpty(SMTP_Login.Text) || string.IsNullOrEmpty(SMTP_Password.Text))
                {
                    xtraTabControl1.SelectedTabPage = xtraTabPage5;

                    return "При включенной SMTP авторизации не указаны логин или пароль для SMTP сервера";
                }
            }

            if (ceEnableMail.Checked)
            {
                if (string.IsNullOrEmpty(teSMTPAdress.Text) || string.IsNullOrEmpty(teMailFrom.Text) || string.IsNullOrEmpty(teMailTo.Text))
                {
                    xtraTabControl1.SelectedTabPage = xtraTabPage5;

                    return "Необходимо заполнить поля \"Адрес SMTP сервера\", \"Email КриптоПортала\", \"Email получателей\" или деактивировать чекбокс \"Включить почтовые уведомления\"";
                }
            }

            return string.Empty;
        }

        private void InitComponents()
        {
            ceLogXmlDisable.Properties.Caption = "Отключить логирование статусов документов в CryptoPortalLog.xml";
        }

        /// <summary>
        /// Keeps the interval at least 1 and shows it as a TimeSpan next to the field, e.g. 90
        /// gives "00:01:30" and 1000000 gives "11.13:46:40".
        /// </summary>
        private void SeIntervalEditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (Convert.ToInt32(seInterval.EditValue) == 0)
                {
                    // Assigning EditValue here raises this handler again, and that second pass
                    // sees 1 and only updates the label.
                    seInterval.EditValue = 1;
                }

                var timeSpan = new TimeSpan(0, 0, Convert.ToInt32(seInterval.EditValue));
                labelControl2.Text = timeSpan.ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The proxy password box is read-only, so this dialog is the only way to change it.
        /// Whatever FrmPassword returns replaces the text, whichever way the dialog was closed.
        /// </summary>
        private void SimpleButton9Click(object sender, EventArgs e)
        {
            var password = new FrmPassword(teProxyPassword.Text);
            password.ShowDialog();
            teProxyPassword.Text = password.Password;
        }

        /// <summary>
        /// Returns true if any editor differs from the loaded config. Each comparison is exact, so
        /// the extension string must match the stored format character for character. The proxy
        /// credentials are compared through Global.ProxyLogin and ProxyPassword, not the encoded
        /// config field.
        /// </summary>
        private bool IsConfigFormChanged()
        {
            if (Global.Config.EnableAuto == ceLoopWork.Checked
                && Global.Config.Interval == Convert.ToInt32(seInterval.EditValue)
                && Global.Config.StartAuto == ceStartAuto.Checked
                && Global.Config.DisableLogStatusDocumentInfo == ceLogDocInfo.Checked
                && Global.Config.DisableLogXml == ceLogXmlDisable.Checked
                && Global.Config.MaxLogFileSize == Convert.ToInt32(spinEdit1.EditValue)
                && Global.Config.MaxArchiveLogFilesCount == Convert.ToInt32(spinEdit2.EditValue)
                && Global.Config.TsaAddress == teTSAAddress.Text
                && Global.Config.CompressionRatio == Convert.ToInt32(seCompressionRatio.EditValue)
                && Global.Config.PrintFormsExtensions == GetCheckedPrintFormsExtensions()
                && Global.Config.EnableExtendedLog == ceEnableExtendedLog.Checked
                && Global.Config.UseOcsp == ceUseOCSP.Checked
                && Global.Config.ShowDownloadedPrintForms == ceShowDownloadedPrintForms.Checked
                && Global.Config.UseProxy == ceProxy.Checked
                && Global.Config.ProxyHost == teProxyHost.Text
                && Global.Config.ProxyPort == Convert.ToInt32(seProxyPort.EditValue)
                && Global.ProxyLogin == teProxyLogin.Text
                && Global.ProxyPassword == teProxyPassword.Text
                && Global.Config.ProxyAddress == teProxyDomain.Text
                && Global.Config.LkUserCertificateSerial == tePC_CertificateNumer.Text
                && Global.Config.TaskProcessMax == Convert.ToInt32(seTaskProcessMax.EditValue)
                && Global.Config.TaskPrintFormMax == Convert.ToInt32(seTaskPrintformMax.EditValue)
                && Global.Config.EnableMail == ceEnableMail.Checked
                && Global.Config.SmtpAddress == teSMTPAdress.Text
                && Global.Config.SmtpPort == Convert.ToInt32(seSMTPPort.EditValue)
                && Global.Config.SmtpNeedAuth == SMTP_needAuth.Checked
                && Global.Config.MailFrom == teMailFrom.Text
                && Global.Config.MailTo == teMailTo.Text)
            {
                return false;
            }

            return true;
        }

        private void SaveConfig()
        {
            // An empty string from CheckFields is the only signal that every rule passed.
            var errorText = CheckFields();

            if (errorText == string.Empty)
            {
                // Setting DialogResult.OK before Close lets the caller that used ShowDialog see a
                // successful save.
                DialogResult = DialogResult.OK;

                Global.Config.EnableAuto = ceLoopWork.Checked;
                Global.Config.Interval = Convert.ToInt32(seInterval.EditValue);
                Global.Config.StartAuto = ceStartAuto.Checked;
                Global.Config.DisableLogStatusDocumentInfo = ceLogDocInfo.Checked;
                Global.Config.DisableLogXml = ceLogXmlDisable.Checked;
                Global.Config.MaxLogFileSize = Convert.ToInt32(spinEdit1.EditValue);
                Global.Config.MaxArchiveLogFilesCount = Convert.ToInt32(spinEdit2.EditValue);
                Global.Config.TsaAddress = teTSAAddress.Text;
                Global.Config.CompressionRatio = Convert.ToInt32(seCompressionRatio.EditValue);
                Global.Config.PrintFormsExtensions = GetCheckedPrintFormsExtensions();
                Global.Config.EnableExtendedLog = ceEnableExtendedLog.Checked;
                Global.Config.UseOcsp = ceUseOCSP.Checked;
                Global.Config.ShowDownloadedPrintForms = ceShowDownloadedPrintForms.Checked;
                Global.Config.UseProxy = ceProxy.Checked;
                Global.Config.ProxyHost = teProxyHost.Text;
                Global.Config.ProxyPort = Convert.ToInt32(seProxyPort.EditValue);
                // The credentials are stored encoded in the config, and the Global copies that
                // FillUiControlsValuesFromConfig reads back are set just after.
                Global.Config.ProxyCredentials = Global.EncodeCredentials(teProxyLogin.Text, teProxyPassword.Text);
                Global.Config.ProxyAddress = teProxyDomain.Text;
                Global.ProxyLogin = teProxyLogin.Text;
                Global.ProxyPassword = teProxyPassword.Text;
                Global.Config.LkUserCertificateSubject = _lkUserCertificateSubject;
                Global.Config.LkUserCertificateSerial = tePC_CertificateNumer.Text;
                Global.Config.TaskProcessMax = Convert.ToInt32(seTaskProcessMax.EditValue);
                Global.Config.TaskPrintFormMax = Convert.ToInt32(seTaskPrintformMax.EditValue);
                Global.Config.EnableMail = ceEnableMail.Checked;
                Global.Config.SmtpAddress = teSMTPAdress.Text;
                Global.Config.SmtpPort = Convert.ToInt32(seSMTPPort.EditValue);
                Global.Config.SmtpNeedAuth = SMTP_needAuth.Checked;
                Global.Config.SmtpCredentials = Global.EncodeCredentials(SMTP_Login.Text, SMTP_Password.Text);
                Global.Config.MailFrom = teMailFrom.Text;
                Global.Config.MailTo = teMailTo.Text;
                Global.SmtpLogin = SMTP_Login.Text;
                Global.SmtpPassword = SMTP_Password.Text;

                // The file is written first and then read back through LoadAndInitGlobalConfig, so
                // Global is rebuilt from what was actually saved.
                Global.Config.SaveConfigToFile(Global.XmlConfigFullPath);
                Close();

                if (File.Exists(Global.XmlConfigFullPath))
                {
                    Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);
                }

                // This runs after the reload, so the archive count comes from the reloaded config.
                _nLogConfiguration.SetMaxArchiveFiles(Global.Config.MaxArchiveLogFilesCount);

            }
            else
            {
                // On a validation error the form stays open, and CheckFields has already switched
                // to the tab with the bad field.
                MessageBox.Show(errorText, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a comma-joined, alphabetically sorted list of the checked extensions, e.g. PDF,
        /// ZIP and DOC checked give "DOC,PDF,ZIP". Without an internal list box it falls back to
        /// the editor's text, or an empty string if that text is blank.
        /// </summary>
        private string GetCheckedPrintFormsExtensions()
        {
            if (ccbePrintFormsExtensions.InternalListBox != null)
            {
                return string.Join(
                    ",",
                    ccbePrintFormsExtensions.InternalListBox.Items
                        .Where(x => x.CheckState == CheckState.Checked)
                        .Where(x => x.Value is string)
                        .Select(x => x.Value)
                        .OrderBy(x => x));
            }

            if (string.IsNullOrWhiteSpace(ccbePrintFormsExtensions.Text))
            {
                return string.Empty;
            }

            return ccbePrintFormsExtensions.Text;
        }

        /// <summary>
        /// Copies every setting from Global.Config, and the login and password copies from Global,
        /// into the editors. Setting the checkboxes raises their CheckedChanged handlers, which
        /// enable or disable the matching panels.
        /// </summary>
        private void FillUiControlsValuesFromConfig()
        {
            ceLoopWork.Checked = Global.Config.EnableAuto;
            seInterval.EditValue = Global.Config.Interval;
            ceStartAuto.Checked = Global.Config.StartAuto;
            ceLogDocInfo.Checked = Global.Config.DisableLogStatusDocumentInfo;
            ceLogXmlDisable.Checked = Global.Config.DisableLogXml;
            spinEdit1.EditValue = Global.Config.MaxLogFileSize;
            spinEdit2.EditValue = Global.Config.MaxArchiveLogFilesCount;
            teTSAAddress.Text = Global.Config.TsaAddress;
            seCompressionRatio.EditValue = Global.Config.CompressionRatio;
            ccbePrintFormsExtensions.Text = Global.Config.PrintFormsExtensions;
            ceEnableExtendedLog.Checked = Global.Config.EnableExtendedLog;
            ceUseOCSP.Checked = Global.Config.UseOcsp;
            ceShowDownloadedPrintForms.Checked = Global.Config.ShowDownloadedPrintForms;
            ceProxy.Checked = Global.Config.UseProxy;
            teProxyHost.Text = Global.Config.ProxyHost;
            seProxyPort.EditValue = Global.Config.ProxyPort;
            teProxyLogin.Text = Global.ProxyLogin;
            teProxyPassword.Text = Global.ProxyPassword;
            teProxyDomain.Text = Global.Config.ProxyAddress;
            _lkUserCertificateSerial = Global.Config.LkUserCertificateSerial;
            _lkUserCertificateSubject = Global.Config.LkUserCertificateSubject;
            // Uses the same "Владелец / Серийный номер" layout that SimpleButton3Click1 writes
            // after a certificate is picked.
            mePC_CertificateSubject.Text = @"Владелец:" + Global.Config.LkUserCertificateSubject + "\r\n" + "Серийный номер: " + Global.Config.LkUserCertificateSerial + @"";
            tePC_CertificateNumer.Text = Global.Config.LkUserCertificateSerial;
            seTaskProcessMax.EditValue = Global.Config.TaskProcessMax;
            seTaskPrintformMax.EditValue = Global.Config.TaskPrintFormMax;
            ceEnableMail.Checked = Global.Config.EnableMail;
            teSMTPAdress.Text = Global.Config.SmtpAddress;
            seSMTPPort.EditValue = Global.Config.SmtpPort;
            SMTP_needAuth.Checked = Global.Config.SmtpNeedAuth;
            SMTP_Login.Text = Global.SmtpLogin;
            SMTP_Password.Text = Global.SmtpPassword;
            teMailFrom.Text = Global.Config.MailFrom;
            teMailTo.Text = Global.Config.MailTo;
            // When fields are unlocked, the login editor drops its regex mask of four lowercase
            // letters followed by eight digits.
            if (Global.Config.UnlockFields)
                tePC_Login.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            // btnCancel carries DialogResult.Cancel, which would close the dialog whatever is chosen below.
            DialogResult = DialogResult.None;

            // With no changes the dialog just closes. If there are changes, No closes without
            // saving, Yes saves with validation, and Cancel leaves the dialog open.
            if (IsConfigFormChanged())
            {
                var dialogResult = MessageBox.Show("Информация не сохранена. Сохранить?", "Запрос", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (dialogResult == DialogResult.No)
                {
                    Close();
                }
                else if (dialogResult == DialogResult.Yes)
                {
                    ConfigChanged = true;
                    SaveConfig();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Both the login and the password must be non-empty; text made only of spaces still counts
        /// as filled.
        /// </summary>
        private bool IsCredentialsFilledOut()
        {
            return !string.IsNullOrEmpty(tePC_Login.Text) && !string.IsNullOrEmpty(tePC_Password.Text);
        }
        
        /// <summary>
        /// A non-empty LkUserAltCode, stored by an earlier successful login, counts as already
        /// authorized.
        /// </summary>
        private bool IsUserAuthorized()
        {
            return !string.IsNullOrEmpty(Global.Config.LkUserAltCode);
        }

        /// <summary>
        /// Needs either typed credentials or an earlier login. When credentials are typed, a new
        /// login always runs, even if the user is already authorized. Any login failure shows a
        /// message and returns without saving, and the form stays open.
        /// </summary>
        private async void BtnOKClick(object sender, EventArgs e)
        {
            if (!IsCredentialsFilledOut() && !IsUserAuthorized())
            {
                MessageBox.Show("Необходимо ввести логин и пароль для продолжения работы", @"Предупреждение", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            if (IsCredentialsFilledOut())
            {
                try
                {
                    var userAltCode = await _authorizationService.Login(tePC_Login.Text, tePC_Password.Text);
                    // The code is put into Global.Config before validation, so it stays in memory
                    // even if SaveConfig then stops on a field error.
                    Global.Config.LkUserAltCode = userAltCode;
                }
                catch (AuthenticationException aex)
                {
                    var errorMessage = string.IsNullOrWhiteSpace(aex.Message)
                        ? $"Произошла неизвестная ошибка авторизации пользователя. StackTrace: {aex}"
                        : $"Произошла ошибка авторизации пользователя: {aex.Message}";
  
                    MessageBox.Show(errorMessage, "AuthenticationException: Ошибка авторизации пользователя", MessageBoxButtons.OK, MessageBoxIcon.Error);
              
                    return;
                }
                catch (Exception ex)
                {
                    var errorMessage = string.IsNullOrWhiteSpace(ex.Message)
                        ? $"Произошла неизвестная ошибка авторизации пользователя. StackTrace: {ex}"
                        : ex.Message;
  
                    MessageBox.Show(errorMessage, "Exception: Ошибка авторизации пользователя", MessageBoxButtons.OK, MessageBoxIcon.Error);
              
                    return;
                }
            }

            // A change to LkUserAltCode alone is not among the fields compared, so a successful
            // login by itself does not set ConfigChanged.
            if (IsConfigFormChanged())
            {
                ConfigChanged = true;
            }

            SaveConfig();
        }

        private void CeProxyCheckedChanged(object sender, EventArgs e)
        {
            // panelProxy starts disabled in the designer, and this handler is the only code here
            // that enables it.
            panelProxy.Enabled = ceProxy.Checked;
        }

        private void SimpleButton5Click(object sender, EventArgs e)
        {
            // Same pattern as the proxy password: the read-only user password is changed only
            // through FrmPassword, and its result is always copied back.
            var password = new FrmPassword(tePC_Password.Text);
            password.ShowDialog();
            tePC_Password.Text = password.Password;
        }

        private void SimpleButton3Click1(object sender, EventArgs e)
        {
            // The form comes from the factory, not from new, so its dependencies are supplied by
            // the container.
            var frmCryptoProCertificatesLk = _formsFactory.Create<frmCryptoProCertificatesLK>();
            // Passing the current subject and serial lets the certificate dialog start from the
            // present choice.
            frmCryptoProCertificatesLk.Init(_lkUserCertificateSubject, _lkUserCertificateSerial);

            if (frmCryptoProCertificatesLk.ShowDialog() == DialogResult.OK)
            {
                // The fields are updated only on OK, so cancelling the certificate dialog keeps
                // the earlier certificate.
                _lkUserCertificateSubject = frmCryptoProCertificatesLk.CertificateOwner;
                _lkUserCertificateSerial = frmCryptoProCertificatesLk.CertificateSerial;
                tePC_CertificateNumer.Text = frmCryptoProCertificatesLk.CertificateSerial;
                mePC_CertificateSubject.Text = @"Владелец:" + _lkUserCertificateSubject + "\r\n" + "Серийный номер: " + _lkUserCertificateSerial + @"";
            }
        }

        private void BtnTestMailClick(object sender, EventArgs e)
        {
            try
            {
                // The test uses the current, possibly unsaved values in the editors, not
                // Global.Config, so mail settings can be tried before saving.
                var emailSender = new EmailSender(teSMTPAdress.Text, Convert.ToInt32(seSMTPPort.EditValue), SMTP_needAuth.Checked, SMTP_Login.Text,
                    SMTP_Password.Text);

                emailSender.Send(teMailFrom.Text, teMailTo.Text, "CryptoPortal (" + Global.LkUserAltCode + "). Образец",
                    $"Cообщение.\r\nДата: {DateTime.Now}", System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // Every exception is caught and shown in full through ToString; nothing here
                // confirms that the message was delivered.
                MessageBox.Show(ex.ToString());
            }
        }

        private void CeEnableMailCheckedChanged(object sender, EventArgs e)
        {
            // panelMail starts disabled in the designer, and this toggle follows the "enable mail"
            // checkbox.
            panelMail.Enabled = ceEnableMail.Checked;
        }

        private void CeLoopWorkCheckedChanged(object sender, EventArgs e)
        {
            // The interval and auto-start controls in panel2 are usable only while automatic mode
            // is ticked.
            panel2.Enabled = ceLoopWork.Checked;
        }

        private void SMTP_needAuth_CheckedChanged(object sender, EventArgs e)
        {
            // The SMTP login box is enabled only while SMTP auth is ticked; CheckFields checks
            // those fields only when mail is enabled too.
            SMTP_AuthBox.Enabled = SMTP_needAuth.Checked;
        }

        private void SimpleButton6Click(object sender, EventArgs e)
        {
            // The SMTP password box is read-only, so it changes only through FrmPassword, and its
            // result always replaces the text.
            var password = new FrmPassword(SMTP_Password.Text);
            password.ShowDialog();
            SMTP_Password.Text = password.Password;
        }

        /// <summary>
        /// Wired to the login label's DoubleClick event. Every third double-click flips
        /// Global.Config.UnlockFields and switches the login mask between RegEx and None. The flag
        /// only reaches the file if the dialog is later saved.
        /// </summary>
        private void Label3DoubleClick(object sender, EventArgs e)
        {
            _unlockCounter += 1;

            if (_unlockCounter == 3 && Global.Config.UnlockFields == false)
            {
                _unlockCounter = 0;
                Global.Config.UnlockFields = true;
                tePC_Login.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            }
            else if (_unlockCounter == 3 && Global.Config.UnlockFields == true)
            {
                _unlockCounter = 0;
                Global.Config.UnlockFields = false;
                tePC_Login.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            }
        }

        private void TePcLoginLeave(object sender, EventArgs e)
        {
            // Removes every space when focus leaves the field, e.g. "abcd 1234 5678" becomes
            // "abcd12345678".
            tePC_Login.Text = tePC_Login.Text.Replace(" ",
                    "");
        }
    }
}
