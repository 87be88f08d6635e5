namespace CryptoPortal
{
    partial class FrmOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmOptions));
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            this.xtraTabPage5 = new DevExpress.XtraTab.XtraTabPage();
            this.panelMail = new System.Windows.Forms.Panel();
            this.teMailTo = new DevExpress.XtraEditors.TextEdit();
            this.SMTP_needAuth = new DevExpress.XtraEditors.CheckEdit();
            this.SMTP_AuthBox = new System.Windows.Forms.GroupBox();
            this.simpleButton6 = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.SMTP_Login = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.SMTP_Password = new DevExpress.XtraEditors.TextEdit();
            this.seSMTPPort = new DevExpress.XtraEditors.SpinEdit();
            this.label5 = new System.Windows.Forms.Label();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.btnTestMail = new DevExpress.XtraEditors.SimpleButton();
            this.label8 = new System.Windows.Forms.Label();
            this.teMailFrom = new DevExpress.XtraEditors.TextEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.teSMTPAdress = new DevExpress.XtraEditors.TextEdit();
            this.ceEnableMail = new DevExpress.XtraEditors.CheckEdit();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.seTaskPrintformMax = new DevExpress.XtraEditors.SpinEdit();
            this.lblLogin = new System.Windows.Forms.Label();
            this.gbxCert = new DevExpress.XtraEditors.GroupControl();
            this.tePC_CertificateNumer = new DevExpress.XtraEditors.TextEdit();
            this.mePC_CertificateSubject = new DevExpress.XtraEditors.MemoEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
            this.lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.tePC_Login = new DevExpress.XtraEditors.TextEdit();
            this.seTaskProcessMax = new DevExpress.XtraEditors.SpinEdit();
            this.tePC_Password = new DevExpress.XtraEditors.TextEdit();
            this.simpleButton5 = new DevExpress.XtraEditors.SimpleButton();
            this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
            this.panelProxy = new System.Windows.Forms.Panel();
            this.seProxyPort = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl20 = new DevExpress.XtraEditors.LabelControl();
            this.teProxyHost = new DevExpress.XtraEditors.TextEdit();
            this.labelControl21 = new DevExpress.XtraEditors.LabelControl();
            this.btnProxyPassword = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl18 = new DevExpress.XtraEditors.LabelControl();
            this.teProxyDomain = new DevExpress.XtraEditors.TextEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this.teProxyLogin = new DevExpress.XtraEditors.TextEdit();
            this.labelControl17 = new DevExpress.XtraEditors.LabelControl();
            this.teProxyPassword = new DevExpress.XtraEditors.TextEdit();
            this.ceProxy = new DevExpress.XtraEditors.CheckEdit();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.spinEdit2 = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.ccbePrintFormsExtensions = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.ceShowDownloadedPrintForms = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.ceEnableExtendedLog = new DevExpress.XtraEditors.CheckEdit();
            this.ceLogXmlDisable = new DevExpress.XtraEditors.CheckEdit();
            this.ceLogDocInfo = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl19 = new DevExpress.XtraEditors.LabelControl();
            this.seCompressionRatio = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.teTSAAddress = new DevExpress.XtraEditors.TextEdit();
            this.ceUseOCSP = new DevExpress.XtraEditors.CheckEdit();
            this.ceLoopWork = new DevExpress.XtraEditors.CheckEdit();
            this.panel2 = new System.Windows.Forms.Panel();
            this.seInterval = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.ceStartAuto = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.spinEdit1 = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl22 = new DevExpress.XtraEditors.LabelControl();
            this.paParams = new System.Windows.Forms.TableLayoutPanel();
            this.paButton = new DevExpress.XtraEditors.PanelControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.xtraTabPage5.SuspendLayout();
            this.panelMail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMailTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SMTP_needAuth.Properties)).BeginInit();
            this.SMTP_AuthBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SMTP_Login.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SMTP_Password.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seSMTPPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teMailFrom.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSMTPAdress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceEnableMail.Properties)).BeginInit();
            this.xtraTabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seTaskPrintformMax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbxCert)).BeginInit();
            this.gbxCert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tePC_CertificateNumer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mePC_CertificateSubject.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tePC_Login.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seTaskProcessMax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tePC_Password.Properties)).BeginInit();
            this.xtraTabPage3.SuspendLayout();
            this.panelProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seProxyPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyHost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyDomain.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyLogin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceProxy.Properties)).BeginInit();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccbePrintFormsExtensions.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceShowDownloadedPrintForms.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceEnableExtendedLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceLogXmlDisable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceLogDocInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.seCompressionRatio.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teTSAAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceUseOCSP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceLoopWork.Properties)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seInterval.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceStartAuto.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).BeginInit();
            this.paParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.paButton)).BeginInit();
            this.paButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(429, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(64, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отмена";
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(353, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(70, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "ОК";
            this.btnOK.Click += new System.EventHandler(this.BtnOKClick);
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(0, 0);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(0, 13);
            this.labelControl13.TabIndex = 0;
            // 
            // xtraTabPage5
            // 
            this.xtraTabPage5.Appearance.Header.Options.UseTextOptions = true;
            this.xtraTabPage5.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xtraTabPage5.Controls.Add(this.panelMail);
            this.xtraTabPage5.Controls.Add(this.ceEnableMail);
            this.xtraTabPage5.Name = "xtraTabPage5";
            this.xtraTabPage5.Size = new System.Drawing.Size(493, 492);
            this.xtraTabPage5.Text = "Настройка почты";
            // 
            // panelMail
            // 
            this.panelMail.Controls.Add(this.teMailTo);
            this.panelMail.Controls.Add(this.SMTP_needAuth);
            this.panelMail.Controls.Add(this.SMTP_AuthBox);
            this.panelMail.Controls.Add(this.seSMTPPort);
            this.panelMail.Controls.Add(this.label5);
            this.panelMail.Controls.Add(this.labelControl10);
            this.panelMail.Controls.Add(this.btnTestMail);
            this.panelMail.Controls.Add(this.label8);
            this.panelMail.Controls.Add(this.teMailFrom);
            this.panelMail.Controls.Add(this.labelControl11);
            this.panelMail.Controls.Add(this.teSMTPAdress);
            this.panelMail.Enabled = false;
            this.panelMail.Location = new System.Drawing.Point(3, 37);
            this.panelMail.Name = "panelMail";
            this.panelMail.Size = new System.Drawing.Size(486, 386);
            this.panelMail.TabIndex = 96;
            // 
            // teMailTo
            // 
            this.teMailTo.Location = new System.Drawing.Point(138, 201);
            this.teMailTo.Name = "teMailTo";
            this.teMailTo.Size = new System.Drawing.Size(301, 20);
            this.teMailTo.TabIndex = 94;
            // 
            // SMTP_needAuth
            // 
            this.SMTP_needAuth.Location = new System.Drawing.Point(12, 57);
            this.SMTP_needAuth.Margin = new System.Windows.Forms.Padding(0);
            this.SMTP_needAuth.Name = "SMTP_needAuth";
            this.SMTP_needAuth.Properties.Caption = "";
            this.SMTP_needAuth.Size = new System.Drawing.Size(19, 19);
            this.SMTP_needAuth.TabIndex = 97;
            this.SMTP_needAuth.CheckedChanged += new System.EventHandler(this.SMTP_needAuth_CheckedChanged);
            // 
            // SMTP_AuthBox
            // 
            this.SMTP_AuthBox.Controls.Add(this.simpleButton6);
            this.SMTP_AuthBox.Controls.Add(this.labelControl4);
            this.SMTP_AuthBox.Controls.Add(this.SMTP_Login);
            this.SMTP_AuthBox.Controls.Add(this.labelControl5);
            this.SMTP_AuthBox.Controls.Add(this.SMTP_Password);
            this.SMTP_AuthBox.Enabled = false;
            this.SMTP_AuthBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SMTP_AuthBox.Location = new System.Drawing.Point(7, 60);
            this.SMTP_AuthBox.Name = "SMTP_AuthBox";
            this.SMTP_AuthBox.Size = new System.Drawing.Size(288, 112);
            this.SMTP_AuthBox.TabIndex = 98;
            this.SMTP_AuthBox.TabStop = false;
            this.SMTP_AuthBox.Text = "     Авторизация";
            // 
            // simpleButton6
            // 
            this.simpleButton6.Location = new System.Drawing.Point(202, 80);
            this.simpleButton6.Name = "simpleButton6";
            this.simpleButton6.Size = new System.Drawing.Size(75, 23);
            this.simpleButton6.TabIndex = 102;
            this.simpleButton6.Text = "Ввести...";
            this.simpleButton6.Click += new System.EventHandler(this.SimpleButton6Click);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(7, 19);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(34, 13);
            this.labelControl4.TabIndex = 98;
            this.labelControl4.Text = "Логин:";
            // 
            // SMTP_Login
            // 
            this.SMTP_Login.Location = new System.Drawing.Point(3, 38);
            this.SMTP_Login.Name = "SMTP_Login";
            this.SMTP_Login.Size = new System.Drawing.Size(193, 20);
            this.SMTP_Login.TabIndex = 99;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(6, 64);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(41, 13);
            this.labelControl5.TabIndex = 100;
            this.labelControl5.Text = "Пароль:";
            // 
            // SMTP_Password
            // 
            this.SMTP_Password.Location = new System.Drawing.Point(3, 83);
            this.SMTP_Password.Name = "SMTP_Password";
            this.SMTP_Password.Properties.PasswordChar = '*';
            this.SMTP_Password.Properties.ReadOnly = true;
            this.SMTP_Password.Size = new System.Drawing.Size(193, 20);
            this.SMTP_Password.TabIndex = 101;
            // 
            // seSMTPPort
            // 
            this.seSMTPPort.EditValue = new decimal(new int[] { 80, 0, 0, 0 });
            this.seSMTPPort.Location = new System.Drawing.Point(159, 38);
            this.seSMTPPort.Name = "seSMTPPort";
            this.seSMTPPort.Properties.IsFloatValue = false;
            this.seSMTPPort.Properties.Mask.EditMask = "N00";
            this.seSMTPPort.Properties.MaxValue = new decimal(new int[] { 999999, 0, 0, 0 });
            this.seSMTPPort.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.seSMTPPort.Size = new System.Drawing.Size(71, 20);
            this.seSMTPPort.TabIndex = 96;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 204);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(118, 18);
            this.label5.TabIndex = 95;
            this.label5.Text = "Email получателей:";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(10, 15);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(108, 13);
            this.labelControl10.TabIndex = 74;
            this.labelControl10.Text = "Адрес SMTP сервера:";
            // 
            // btnTestMail
            // 
            this.btnTestMail.Location = new System.Drawing.Point(7, 229);
            this.btnTestMail.Name = "btnTestMail";
            this.btnTestMail.Size = new System.Drawing.Size(196, 23);
            this.btnTestMail.TabIndex = 93;
            this.btnTestMail.Text = "Отправить тестовое сообщение";
            this.btnTestMail.Click += new System.EventHandler(this.BtnTestMailClick);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(7, 41);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(196, 16);
            this.label8.TabIndex = 51;
            this.label8.Text = "Порт SMTP сервера:";
            // 
            // teMailFrom
            // 
            this.teMailFrom.EditValue = "example@mail.ru";
            this.teMailFrom.Location = new System.Drawing.Point(138, 175);
            this.teMailFrom.Name = "teMailFrom";
            this.teMailFrom.Properties.MaxLength = 60;
            this.teMailFrom.Size = new System.Drawing.Size(301, 20);
            this.teMailFrom.TabIndex = 50;
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(10, 178);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(111, 13);
            this.labelControl11.TabIndex = 92;
            this.labelControl11.Text = "Email КриптоПортала:";
            // 
            // teSMTPAdress
            // 
            this.teSMTPAdress.Location = new System.Drawing.Point(159, 12);
            this.teSMTPAdress.Name = "teSMTPAdress";
            this.teSMTPAdress.Size = new System.Drawing.Size(163, 20);
            this.teSMTPAdress.TabIndex = 90;
            // 
            // ceEnableMail
            // 
            this.ceEnableMail.Location = new System.Drawing.Point(8, 12);
            this.ceEnableMail.Name = "ceEnableMail";
            this.ceEnableMail.Properties.Caption = "Включить почтовые уведомления";
            this.ceEnableMail.Size = new System.Drawing.Size(311, 19);
            this.ceEnableMail.TabIndex = 95;
            this.ceEnableMail.CheckedChanged += new System.EventHandler(this.CeEnableMailCheckedChanged);
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Appearance.Header.Options.UseTextOptions = true;
            this.xtraTabPage2.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xtraTabPage2.Controls.Add(this.labelControl9);
            this.xtraTabPage2.Controls.Add(this.seTaskPrintformMax);
            this.xtraTabPage2.Controls.Add(this.lblLogin);
            this.xtraTabPage2.Controls.Add(this.gbxCert);
            this.xtraTabPage2.Controls.Add(this.lblPassword);
            this.xtraTabPage2.Controls.Add(this.labelControl8);
            this.xtraTabPage2.Controls.Add(this.tePC_Login);
            this.xtraTabPage2.Controls.Add(this.seTaskProcessMax);
            this.xtraTabPage2.Controls.Add(this.tePC_Password);
            this.xtraTabPage2.Controls.Add(this.simpleButton5);
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(493, 492);
            this.xtraTabPage2.Text = "Настройки СЭД";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(72, 361);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(201, 13);
            this.labelControl9.TabIndex = 101;
            this.labelControl9.Text = "Кол-во потоков приема печатных форм";
            // 
            // seTaskPrintformMax
            // 
            this.seTaskPrintformMax.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.seTaskPrintformMax.Location = new System.Drawing.Point(12, 358);
            this.seTaskPrintformMax.Name = "seTaskPrintformMax";
            this.seTaskPrintformMax.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.seTaskPrintformMax.Properties.IsFloatValue = false;
            this.seTaskPrintformMax.Properties.Mask.EditMask = "N00";
            this.seTaskPrintformMax.Properties.MaxLength = 1;
            this.seTaskPrintformMax.Properties.MaxValue = new decimal(new int[] { 10, 0, 0, 0 });
            this.seTaskPrintformMax.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.seTaskPrintformMax.Size = new System.Drawing.Size(54, 20);
            this.seTaskPrintformMax.TabIndex = 100;
            // 
            // lblLogin
            // 
            this.lblLogin.Location = new System.Drawing.Point(8, 18);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new System.Drawing.Size(196, 16);
            this.lblLogin.TabIndex = 51;
            this.lblLogin.Text = "Логин пользователя";
            this.lblLogin.DoubleClick += new System.EventHandler(this.Label3DoubleClick);
            // 
            // gbxCert
            // 
            this.gbxCert.Controls.Add(this.tePC_CertificateNumer);
            this.gbxCert.Controls.Add(this.mePC_CertificateSubject);
            this.gbxCert.Controls.Add(this.label1);
            this.gbxCert.Controls.Add(this.simpleButton3);
            this.gbxCert.Location = new System.Drawing.Point(10, 146);
            this.gbxCert.Name = "gbxCert";
            this.gbxCert.Padding = new System.Windows.Forms.Padding(3);
            this.gbxCert.Size = new System.Drawing.Size(476, 169);
            this.gbxCert.TabIndex = 99;
            this.gbxCert.Text = "Сертификат пользователя";
            // 
            // tePC_CertificateNumer
            // 
            this.tePC_CertificateNumer.EditValue = "";
            this.tePC_CertificateNumer.Enabled = false;
            this.tePC_CertificateNumer.Location = new System.Drawing.Point(36, 121);
            this.tePC_CertificateNumer.MinimumSize = new System.Drawing.Size(0, 10);
            this.tePC_CertificateNumer.Name = "tePC_CertificateNumer";
            this.tePC_CertificateNumer.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tePC_CertificateNumer.Properties.MaxLength = 60;
            this.tePC_CertificateNumer.Properties.ReadOnly = true;
            this.tePC_CertificateNumer.Size = new System.Drawing.Size(283, 20);
            this.tePC_CertificateNumer.TabIndex = 48;
            // 
            // mePC_CertificateSubject
            // 
            this.mePC_CertificateSubject.Dock = System.Windows.Forms.DockStyle.Top;
            this.mePC_CertificateSubject.Location = new System.Drawing.Point(5, 23);
            this.mePC_CertificateSubject.Name = "mePC_CertificateSubject";
            this.mePC_CertificateSubject.Properties.ReadOnly = true;
            this.mePC_CertificateSubject.Size = new System.Drawing.Size(466, 91);
            this.mePC_CertificateSubject.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 127);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 13);
            this.label1.TabIndex = 47;
            this.label1.Text = "SN:";
            // 
            // simpleButton3
            // 
            this.simpleButton3.Location = new System.Drawing.Point(325, 122);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.Size = new System.Drawing.Size(144, 23);
            this.simpleButton3.TabIndex = 0;
            this.simpleButton3.Text = "Выбрать сертификат";
            this.simpleButton3.Click += new System.EventHandler(this.SimpleButton3Click1);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(11, 62);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(111, 13);
            this.lblPassword.TabIndex = 92;
            this.lblPassword.Text = "Пароль пользователя";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(72, 324);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(235, 13);
            this.labelControl8.TabIndex = 98;
            this.labelControl8.Text = "Кол-во потоков приема/отправки документов";
            // 
            // tePC_Login
            // 
            this.tePC_Login.Location = new System.Drawing.Point(11, 36);
            this.tePC_Login.Name = "tePC_Login";
            this.tePC_Login.Properties.Mask.EditMask = "[a-z][a-z][a-z][a-z]\\d\\d\\d\\d\\d\\d\\d\\d";
            this.tePC_Login.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.tePC_Login.Properties.MaxLength = 60;
            this.tePC_Login.Size = new System.Drawing.Size(298, 20);
            this.tePC_Login.TabIndex = 50;
            this.tePC_Login.Leave += new System.EventHandler(this.TePcLoginLeave);
            // 
            // seTaskProcessMax
            // 
            this.seTaskProcessMax.EditValue = new decimal(new int[] { 3, 0, 0, 0 });
            this.seTaskProcessMax.Location = new System.Drawing.Point(11, 321);
            this.seTaskProcessMax.Name = "seTaskProcessMax";
            this.seTaskProcessMax.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.seTaskProcessMax.Properties.IsFloatValue = false;
            this.seTaskProcessMax.Properties.Mask.EditMask = "N00";
            this.seTaskProcessMax.Properties.MaxLength = 3;
            this.seTaskProcessMax.Properties.MaxValue = new decimal(new int[] { 30, 0, 0, 0 });
            this.seTaskProcessMax.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.seTaskProcessMax.Size = new System.Drawing.Size(54, 20);
            this.seTaskProcessMax.TabIndex = 97;
            // 
            // tePC_Password
            // 
            this.tePC_Password.Location = new System.Drawing.Point(11, 78);
            this.tePC_Password.Name = "tePC_Password";
            this.tePC_Password.Properties.PasswordChar = '*';
            this.tePC_Password.Properties.ReadOnly = true;
            this.tePC_Password.Size = new System.Drawing.Size(298, 20);
            this.tePC_Password.TabIndex = 91;
            // 
            // simpleButton5
            // 
            this.simpleButton5.Location = new System.Drawing.Point(315, 75);
            this.simpleButton5.Name = "simpleButton5";
            this.simpleButton5.Size = new System.Drawing.Size(117, 23);
            this.simpleButton5.TabIndex = 93;
            this.simpleButton5.Text = "Ввести";
            this.simpleButton5.Click += new System.EventHandler(this.SimpleButton5Click);
            // 
            // xtraTabPage3
            // 
            this.xtraTabPage3.Appearance.Header.Options.UseTextOptions = true;
            this.xtraTabPage3.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xtraTabPage3.Controls.Add(this.panelProxy);
            this.xtraTabPage3.Controls.Add(this.ceProxy);
            this.xtraTabPage3.Name = "xtraTabPage3";
            this.xtraTabPage3.Size = new System.Drawing.Size(493, 492);
            this.xtraTabPage3.Text = "Настройки подключения";
            // 
            // panelProxy
            // 
            this.panelProxy.Controls.Add(this.seProxyPort);
            this.panelProxy.Controls.Add(this.labelControl20);
            this.panelProxy.Controls.Add(this.teProxyHost);
            this.panelProxy.Controls.Add(this.labelControl21);
            this.panelProxy.Controls.Add(this.btnProxyPassword);
            this.panelProxy.Controls.Add(this.labelControl18);
            this.panelProxy.Controls.Add(this.teProxyDomain);
            this.panelProxy.Controls.Add(this.labelControl16);
            this.panelProxy.Controls.Add(this.teProxyLogin);
            this.panelProxy.Controls.Add(this.labelControl17);
            this.panelProxy.Controls.Add(this.teProxyPassword);
            this.panelProxy.Enabled = false;
            this.panelProxy.Location = new System.Drawing.Point(3, 35);
            this.panelProxy.Name = "panelProxy";
            this.panelProxy.Size = new System.Drawing.Size(462, 241);
            this.panelProxy.TabIndex = 92;
            // 
            // seProxyPort
            // 
            this.seProxyPort.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.seProxyPort.Location = new System.Drawing.Point(6, 71);
            this.seProxyPort.Name = "seProxyPort";
            this.seProxyPort.Properties.IsFloatValue = false;
            this.seProxyPort.Properties.Mask.EditMask = "N00";
            this.seProxyPort.Properties.MaxValue = new decimal(new int[] { 999999, 0, 0, 0 });
            this.seProxyPort.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.seProxyPort.Size = new System.Drawing.Size(320, 20);
            this.seProxyPort.TabIndex = 93;
            // 
            // labelControl20
            // 
            this.labelControl20.Location = new System.Drawing.Point(10, 7);
            this.labelControl20.Name = "labelControl20";
            this.labelControl20.Size = new System.Drawing.Size(27, 13);
            this.labelControl20.TabIndex = 94;
            this.labelControl20.Text = "Хост:";
            // 
            // teProxyHost
            // 
            this.teProxyHost.Location = new System.Drawing.Point(6, 26);
            this.teProxyHost.Name = "teProxyHost";
            this.teProxyHost.Size = new System.Drawing.Size(320, 20);
            this.teProxyHost.TabIndex = 95;
            // 
            // labelControl21
            // 
            this.labelControl21.Location = new System.Drawing.Point(10, 52);
            this.labelControl21.Name = "labelControl21";
            this.labelControl21.Size = new System.Drawing.Size(29, 13);
            this.labelControl21.TabIndex = 96;
            this.labelControl21.Text = "Порт:";
            // 
            // btnProxyPassword
            // 
            this.btnProxyPassword.Location = new System.Drawing.Point(332, 158);
            this.btnProxyPassword.Name = "btnProxyPassword";
            this.btnProxyPassword.Size = new System.Drawing.Size(75, 23);
            this.btnProxyPassword.TabIndex = 93;
            this.btnProxyPassword.Text = "Ввести...";
            this.btnProxyPassword.Click += new System.EventHandler(this.SimpleButton9Click);
            // 
            // labelControl18
            // 
            this.labelControl18.Location = new System.Drawing.Point(10, 187);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(36, 13);
            this.labelControl18.TabIndex = 91;
            this.labelControl18.Text = "Домен:";
            // 
            // teProxyDomain
            // 
            this.teProxyDomain.Location = new System.Drawing.Point(6, 206);
            this.teProxyDomain.Name = "teProxyDomain";
            this.teProxyDomain.Size = new System.Drawing.Size(320, 20);
            this.teProxyDomain.TabIndex = 92;
            // 
            // labelControl16
            // 
            this.labelControl16.Location = new System.Drawing.Point(10, 97);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(34, 13);
            this.labelControl16.TabIndex = 87;
            this.labelControl16.Text = "Логин:";
            // 
            // teProxyLogin
            // 
            this.teProxyLogin.Location = new System.Drawing.Point(6, 116);
            this.teProxyLogin.Name = "teProxyLogin";
            this.teProxyLogin.Size = new System.Drawing.Size(320, 20);
            this.teProxyLogin.TabIndex = 88;
            // 
            // labelControl17
            // 
            this.labelControl17.Location = new System.Drawing.Point(9, 142);
            this.labelControl17.Name = "labelControl17";
            this.labelControl17.Size = new System.Drawing.Size(41, 13);
            this.labelControl17.TabIndex = 89;
            this.labelControl17.Text = "Пароль:";
            // 
            // teProxyPassword
            // 
            this.teProxyPassword.Location = new System.Drawing.Point(6, 161);
            this.teProxyPassword.Name = "teProxyPassword";
            this.teProxyPassword.Properties.PasswordChar = '*';
            this.teProxyPassword.Properties.ReadOnly = true;
            this.teProxyPassword.Size = new System.Drawing.Size(320, 20);
            this.teProxyPassword.TabIndex = 90;
            // 
            // ceProxy
            // 
            this.ceProxy.Location = new System.Drawing.Point(11, 10);
            this.ceProxy.Name = "ceProxy";
            this.ceProxy.Properties.Caption = "Использовать соединение через proxy";
            this.ceProxy.Size = new System.Drawing.Size(318, 19);
            this.ceProxy.TabIndex = 75;
            this.ceProxy.CheckedChanged += new System.EventHandler(this.CeProxyCheckedChanged);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Appearance.Header.Options.UseTextOptions = true;
            this.xtraTabPage1.Appearance.Header.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.xtraTabPage1.Controls.Add(this.spinEdit2);
            this.xtraTabPage1.Controls.Add(this.labelControl6);
            this.xtraTabPage1.Controls.Add(this.ccbePrintFormsExtensions);
            this.xtraTabPage1.Controls.Add(this.ceShowDownloadedPrintForms);
            this.xtraTabPage1.Controls.Add(this.labelControl7);
            this.xtraTabPage1.Controls.Add(this.ceEnableExtendedLog);
            this.xtraTabPage1.Controls.Add(this.ceLogXmlDisable);
            this.xtraTabPage1.Controls.Add(this.ceLogDocInfo);
            this.xtraTabPage1.Controls.Add(this.labelControl19);
            this.xtraTabPage1.Controls.Add(this.seCompressionRatio);
            this.xtraTabPage1.Controls.Add(this.labelControl12);
            this.xtraTabPage1.Controls.Add(this.teTSAAddress);
            this.xtraTabPage1.Controls.Add(this.ceUseOCSP);
            this.xtraTabPage1.Controls.Add(this.ceLoopWork);
            this.xtraTabPage1.Controls.Add(this.panel2);
            this.xtraTabPage1.Controls.Add(this.spinEdit1);
            this.xtraTabPage1.Controls.Add(this.labelControl22);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(493, 492);
            this.xtraTabPage1.Text = "Общие";
            // 
            // spinEdit2
            // 
            this.spinEdit2.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinEdit2.Location = new System.Drawing.Point(324, 183);
            this.spinEdit2.Name = "spinEdit2";
            this.spinEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEdit2.Properties.IsFloatValue = false;
            this.spinEdit2.Properties.Mask.EditMask = "N00";
            this.spinEdit2.Properties.MaxValue = new decimal(new int[] { 365, 0, 0, 0 });
            this.spinEdit2.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinEdit2.Size = new System.Drawing.Size(96, 20);
            this.spinEdit2.TabIndex = 105;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(9, 184);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(206, 13);
            this.labelControl6.TabIndex = 104;
            this.labelControl6.Text = "Максимальное количество файлов лога:";
            // 
            // ccbePrintFormsExtensions
            // 
            this.ccbePrintFormsExtensions.EditValue = "PDF, DOC, DOCX, HTM, HTML, TXT, XLS, XLSX, JPG, BMP, PNG, TIF, ZIP";
            this.ccbePrintFormsExtensions.Location = new System.Drawing.Point(7, 318);
            this.ccbePrintFormsExtensions.Name = "ccbePrintFormsExtensions";
            this.ccbePrintFormsExtensions.Properties.AllowMultiSelect = true;
            this.ccbePrintFormsExtensions.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ccbePrintFormsExtensions.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("PDF", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("DOC", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("DOCX", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("HTM", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("HTML", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("TXT", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("XLS", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("XLSX", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("JPG", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("JPEG"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("BMP", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("PNG", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("TIFF"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("TIF", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("ZIP", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("RTF"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("XLSM")});
            this.ccbePrintFormsExtensions.Size = new System.Drawing.Size(258, 20);
            this.ccbePrintFormsExtensions.TabIndex = 103;
            // 
            // ceShowDownloadedPrintForms
            // 
            this.ceShowDownloadedPrintForms.Location = new System.Drawing.Point(7, 394);
            this.ceShowDownloadedPrintForms.Name = "ceShowDownloadedPrintForms";
            this.ceShowDownloadedPrintForms.Properties.Caption = "Показывать загруженные печатные формы";
            this.ceShowDownloadedPrintForms.Size = new System.Drawing.Size(253, 19);
            this.ceShowDownloadedPrintForms.TabIndex = 102;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(9, 301);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(251, 13);
            this.labelControl7.TabIndex = 100;
            this.labelControl7.Text = "Типы документов для получения печатных форм";
            // 
            // ceEnableExtendedLog
            // 
            this.ceEnableExtendedLog.Location = new System.Drawing.Point(7, 346);
            this.ceEnableExtendedLog.Name = "ceEnableExtendedLog";
            this.ceEnableExtendedLog.Properties.Caption = "Включить расширенное логирование по входящим/исходящим документам";
            this.ceEnableExtendedLog.Size = new System.Drawing.Size(430, 19);
            this.ceEnableExtendedLog.TabIndex = 99;
            // 
            // ceLogXmlDisable
            // 
            this.ceLogXmlDisable.Location = new System.Drawing.Point(8, 131);
            this.ceLogXmlDisable.Name = "ceLogXmlDisable";
            this.ceLogXmlDisable.Properties.Caption = "Отключить логирование статусов документов в CryptoPortalLog.xml";
            this.ceLogXmlDisable.Size = new System.Drawing.Size(430, 19);
            this.ceLogXmlDisable.TabIndex = 11;
            // 
            // ceLogDocInfo
            // 
            this.ceLogDocInfo.Location = new System.Drawing.Point(8, 106);
            this.ceLogDocInfo.Name = "ceLogDocInfo";
            this.ceLogDocInfo.Properties.Caption = "Отключить сообщения о статусе документов";
            this.ceLogDocInfo.Size = new System.Drawing.Size(260, 19);
            this.ceLogDocInfo.TabIndex = 10;
            // 
            // labelControl19
            // 
            this.labelControl19.Location = new System.Drawing.Point(72, 268);
            this.labelControl19.Name = "labelControl19";
            this.labelControl19.Size = new System.Drawing.Size(126, 13);
            this.labelControl19.TabIndex = 9;
            this.labelControl19.Text = "степень сжатия пакетов";
            // 
            // seCompressionRatio
            // 
            this.seCompressionRatio.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.seCompressionRatio.Location = new System.Drawing.Point(10, 265);
            this.seCompressionRatio.Name = "seCompressionRatio";
            this.seCompressionRatio.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.seCompressionRatio.Properties.IsFloatValue = false;
            this.seCompressionRatio.Properties.Mask.EditMask = "N00";
            this.seCompressionRatio.Properties.MaxLength = 3;
            this.seCompressionRatio.Properties.MaxValue = new decimal(new int[] { 9, 0, 0, 0 });
            this.seCompressionRatio.Size = new System.Drawing.Size(56, 20);
            this.seCompressionRatio.TabIndex = 8;
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(9, 213);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(169, 13);
            this.labelControl12.TabIndex = 6;
            this.labelControl12.Text = "Адрес службы штампов времени:";
            // 
            // teTSAAddress
            // 
            this.teTSAAddress.Location = new System.Drawing.Point(9, 232);
            this.teTSAAddress.Name = "teTSAAddress";
            this.teTSAAddress.Size = new System.Drawing.Size(258, 20);
            this.teTSAAddress.TabIndex = 7;
            // 
            // ceUseOCSP
            // 
            this.ceUseOCSP.Location = new System.Drawing.Point(7, 371);
            this.ceUseOCSP.Name = "ceUseOCSP";
            this.ceUseOCSP.Properties.Caption = "Использовать подпись с OCSP ";
            this.ceUseOCSP.Size = new System.Drawing.Size(234, 19);
            this.ceUseOCSP.TabIndex = 0;
            // 
            // ceLoopWork
            // 
            this.ceLoopWork.Location = new System.Drawing.Point(10, 14);
            this.ceLoopWork.Name = "ceLoopWork";
            this.ceLoopWork.Properties.Caption = "Автоматический режим";
            this.ceLoopWork.Size = new System.Drawing.Size(311, 19);
            this.ceLoopWork.TabIndex = 0;
            this.ceLoopWork.CheckedChanged += new System.EventHandler(this.CeLoopWorkCheckedChanged);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.seInterval);
            this.panel2.Controls.Add(this.labelControl1);
            this.panel2.Controls.Add(this.ceStartAuto);
            this.panel2.Controls.Add(this.labelControl2);
            this.panel2.Enabled = false;
            this.panel2.Location = new System.Drawing.Point(8, 40);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(478, 54);
            this.panel2.TabIndex = 1;
            // 
            // seInterval
            // 
            this.seInterval.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.seInterval.Location = new System.Drawing.Point(416, 3);
            this.seInterval.Name = "seInterval";
            this.seInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.seInterval.Properties.IsFloatValue = false;
            this.seInterval.Properties.Mask.EditMask = "N00";
            this.seInterval.Properties.MaxValue = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.seInterval.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.seInterval.Size = new System.Drawing.Size(56, 20);
            this.seInterval.TabIndex = 0;
            this.seInterval.EditValueChanged += new System.EventHandler(this.SeIntervalEditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(5, 6);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(344, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Интервал времени между опросами в автоматическом режиме, сек:";
            // 
            // ceStartAuto
            // 
            this.ceStartAuto.Location = new System.Drawing.Point(3, 25);
            this.ceStartAuto.Name = "ceStartAuto";
            this.ceStartAuto.Properties.Caption = "Старт автоматического режима при запуске программы";
            this.ceStartAuto.Size = new System.Drawing.Size(410, 19);
            this.ceStartAuto.TabIndex = 1;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(108, 25);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(0, 13);
            this.labelControl2.TabIndex = 2;
            // 
            // spinEdit1
            // 
            this.spinEdit1.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinEdit1.Location = new System.Drawing.Point(324, 157);
            this.spinEdit1.Name = "spinEdit1";
            this.spinEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEdit1.Properties.IsFloatValue = false;
            this.spinEdit1.Properties.Mask.EditMask = "N00";
            this.spinEdit1.Properties.MaxValue = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.spinEdit1.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinEdit1.Size = new System.Drawing.Size(96, 20);
            this.spinEdit1.TabIndex = 5;
            // 
            // labelControl22
            // 
            this.labelControl22.Location = new System.Drawing.Point(9, 160);
            this.labelControl22.Name = "labelControl22";
            this.labelControl22.Size = new System.Drawing.Size(257, 13);
            this.labelControl22.TabIndex = 3;
            this.labelControl22.Text = "Максимальный размер файла лога (в мегабайтах):";
            // 
            // paParams
            // 
            this.paParams.ColumnCount = 1;
            this.paParams.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.paParams.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.paParams.Controls.Add(this.paButton, 0, 1);
            this.paParams.Controls.Add(this.xtraTabControl1, 0, 0);
            this.paParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paParams.Location = new System.Drawing.Point(0, 0);
            this.paParams.Name = "paParams";
            this.paParams.RowCount = 2;
            this.paParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 93.00184F));
            this.paParams.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.998158F));
            this.paParams.Size = new System.Drawing.Size(505, 566);
            this.paParams.TabIndex = 3;
            // 
            // paButton
            // 
            this.paButton.Controls.Add(this.btnOK);
            this.paButton.Controls.Add(this.btnCancel);
            this.paButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paButton.Location = new System.Drawing.Point(3, 529);
            this.paButton.Name = "paButton";
            this.paButton.Size = new System.Drawing.Size(499, 34);
            this.paButton.TabIndex = 1;
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.True;
            this.xtraTabControl1.Location = new System.Drawing.Point(3, 3);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(499, 520);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage3,
            this.xtraTabPage2,
            this.xtraTabPage5});
            // 
            // FrmOptions
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(505, 566);
            this.Controls.Add(this.paParams);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Параметры";
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.xtraTabPage5.ResumeLayout(false);
            this.panelMail.ResumeLayout(false);
            this.panelMail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teMailTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SMTP_needAuth.Properties)).EndInit();
            this.SMTP_AuthBox.ResumeLayout(false);
            this.SMTP_AuthBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SMTP_Login.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SMTP_Password.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seSMTPPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teMailFrom.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teSMTPAdress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceEnableMail.Properties)).EndInit();
            this.xtraTabPage2.ResumeLayout(false);
            this.xtraTabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seTaskPrintformMax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbxCert)).EndInit();
            this.gbxCert.ResumeLayout(false);
            this.gbxCert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tePC_CertificateNumer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mePC_CertificateSubject.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tePC_Login.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seTaskProcessMax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tePC_Password.Properties)).EndInit();
            this.xtraTabPage3.ResumeLayout(false);
            this.panelProxy.ResumeLayout(false);
            this.panelProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seProxyPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyHost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyDomain.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyLogin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceProxy.Properties)).EndInit();
            this.xtraTabPage1.ResumeLayout(false);
            this.xtraTabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ccbePrintFormsExtensions.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceShowDownloadedPrintForms.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceEnableExtendedLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceLogXmlDisable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceLogDocInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.seCompressionRatio.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teTSAAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceUseOCSP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceLoopWork.Properties)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seInterval.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceStartAuto.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).EndInit();
            this.paParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.paButton)).EndInit();
            this.paButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage5;
        private System.Windows.Forms.Panel panelMail;
        private DevExpress.XtraEditors.TextEdit teMailTo;
        private DevExpress.XtraEditors.CheckEdit SMTP_needAuth;
        private System.Windows.Forms.GroupBox SMTP_AuthBox;
        private DevExpress.XtraEditors.SimpleButton simpleButton6;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit SMTP_Login;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.TextEdit SMTP_Password;
        private DevExpress.XtraEditors.SpinEdit seSMTPPort;
        private System.Windows.Forms.Label label5;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.SimpleButton btnTestMail;
        private System.Windows.Forms.Label label8;
        private DevExpress.XtraEditors.TextEdit teMailFrom;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.TextEdit teSMTPAdress;
        private DevExpress.XtraEditors.CheckEdit ceEnableMail;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.SpinEdit seTaskProcessMax;
        private DevExpress.XtraEditors.SimpleButton simpleButton5;
        private DevExpress.XtraEditors.TextEdit tePC_CertificateNumer;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.MemoEdit mePC_CertificateSubject;
        private DevExpress.XtraEditors.SimpleButton simpleButton3;
        private System.Windows.Forms.Label lblLogin;
        private DevExpress.XtraEditors.TextEdit tePC_Password;
        private DevExpress.XtraEditors.TextEdit tePC_Login;
        private DevExpress.XtraEditors.LabelControl lblPassword;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
        private System.Windows.Forms.Panel panelProxy;
        private DevExpress.XtraEditors.SpinEdit seProxyPort;
        private DevExpress.XtraEditors.LabelControl labelControl20;
        private DevExpress.XtraEditors.TextEdit teProxyHost;
        private DevExpress.XtraEditors.LabelControl labelControl21;
        private DevExpress.XtraEditors.SimpleButton btnProxyPassword;
        private DevExpress.XtraEditors.LabelControl labelControl18;
        private DevExpress.XtraEditors.TextEdit teProxyDomain;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.TextEdit teProxyLogin;
        private DevExpress.XtraEditors.LabelControl labelControl17;
        private DevExpress.XtraEditors.TextEdit teProxyPassword;
        private DevExpress.XtraEditors.CheckEdit ceProxy;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraEditors.CheckEdit ceLogXmlDisable;
        private DevExpress.XtraEditors.CheckEdit ceLogDocInfo;
        private DevExpress.XtraEditors.LabelControl labelControl19;
        private DevExpress.XtraEditors.SpinEdit seCompressionRatio;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.TextEdit teTSAAddress;
        private DevExpress.XtraEditors.CheckEdit ceUseOCSP;
        private DevExpress.XtraEditors.CheckEdit ceLoopWork;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.SpinEdit seInterval;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.CheckEdit ceStartAuto;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SpinEdit spinEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl22;
        private System.Windows.Forms.TableLayoutPanel paParams;
        private DevExpress.XtraEditors.PanelControl paButton;
        public DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraEditors.GroupControl gbxCert;
        private DevExpress.XtraEditors.CheckEdit ceEnableExtendedLog;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.SpinEdit seTaskPrintformMax;
        private DevExpress.XtraEditors.CheckEdit ceShowDownloadedPrintForms;
        private DevExpress.XtraEditors.CheckedComboBoxEdit ccbePrintFormsExtensions;
        private DevExpress.XtraEditors.SpinEdit spinEdit2;
        private DevExpress.XtraEditors.LabelControl labelControl6;
    }
}
