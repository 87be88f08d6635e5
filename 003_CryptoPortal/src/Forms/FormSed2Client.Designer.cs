namespace CryptoPortal.Forms
{
    partial class FormSed2Client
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
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.teUserName = new DevExpress.XtraEditors.TextEdit();
            this.teUserCode = new DevExpress.XtraEditors.TextEdit();
            this.teOrganization = new DevExpress.XtraEditors.TextEdit();
            this.sbSelectUser = new DevExpress.XtraEditors.SimpleButton();
            this.sbSelectOrganization = new DevExpress.XtraEditors.SimpleButton();
            this.ceSaveOutTimeDir = new DevExpress.XtraEditors.CheckEdit();
            this.ceNotSaveSendEDP = new DevExpress.XtraEditors.CheckEdit();
            this.ceSaveInTimeDir = new DevExpress.XtraEditors.CheckEdit();
            this.ceDirReceivePrint = new DevExpress.XtraEditors.CheckEdit();
            this.beDirSend = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirSendToVerify = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirSendForSign = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirSent = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirSentSign = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirReceive = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirReceiveSign = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirReceiveErr = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirReceivePrint = new DevExpress.XtraEditors.ButtonEdit();
            this.sbGenerateFolders = new DevExpress.XtraEditors.SimpleButton();
            this.teOrganizationCode = new DevExpress.XtraEditors.TextEdit();
            this.beDirReceiveEdp = new DevExpress.XtraEditors.ButtonEdit();
            this.ceSaveIncomeEdp = new DevExpress.XtraEditors.CheckEdit();
            this.cePreliminaryReconciliation = new DevExpress.XtraEditors.CheckEdit();
            this.beDirSendPreliminary = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirSendToVerifyPreliminary = new DevExpress.XtraEditors.ButtonEdit();
            this.beDirSendForSignPreliminary = new DevExpress.XtraEditors.ButtonEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lcgUser = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.lcgOrganization = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirSendToVerify = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirSendForSign = new DevExpress.XtraLayout.LayoutControlItem();
            this.lcgPreliminary = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutCePreliminaryReconciliation = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirSendPreliminary = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirSendToVerifyPreliminary = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirSendForSignPreliminary = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirReceivePrint = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutBeDirReceiveEdp = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbOK = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teUserName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teUserCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teOrganization.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveOutTimeDir.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceNotSaveSendEDP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveInTimeDir.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceDirReceivePrint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSend.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendToVerify.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendForSign.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSent.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSentSign.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceiveSign.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceiveErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceivePrint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teOrganizationCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceiveEdp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveIncomeEdp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cePreliminaryReconciliation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendPreliminary.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendToVerifyPreliminary.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendForSignPreliminary.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgOrganization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendToVerify)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendForSign)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgPreliminary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutCePreliminaryReconciliation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendPreliminary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendToVerifyPreliminary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendForSignPreliminary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirReceivePrint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirReceiveEdp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.layoutControl1.Controls.Add(this.teUserName);
            this.layoutControl1.Controls.Add(this.teUserCode);
            this.layoutControl1.Controls.Add(this.teOrganization);
            this.layoutControl1.Controls.Add(this.sbSelectUser);
            this.layoutControl1.Controls.Add(this.sbSelectOrganization);
            this.layoutControl1.Controls.Add(this.ceSaveOutTimeDir);
            this.layoutControl1.Controls.Add(this.ceNotSaveSendEDP);
            this.layoutControl1.Controls.Add(this.ceSaveInTimeDir);
            this.layoutControl1.Controls.Add(this.ceDirReceivePrint);
            this.layoutControl1.Controls.Add(this.beDirSend);
            this.layoutControl1.Controls.Add(this.beDirSendToVerify);
            this.layoutControl1.Controls.Add(this.beDirSendForSign);
            this.layoutControl1.Controls.Add(this.beDirSent);
            this.layoutControl1.Controls.Add(this.beDirSentSign);
            this.layoutControl1.Controls.Add(this.beDirReceive);
            this.layoutControl1.Controls.Add(this.beDirReceiveSign);
            this.layoutControl1.Controls.Add(this.beDirReceiveErr);
            this.layoutControl1.Controls.Add(this.beDirReceivePrint);
            this.layoutControl1.Controls.Add(this.sbGenerateFolders);
            this.layoutControl1.Controls.Add(this.teOrganizationCode);
            this.layoutControl1.Controls.Add(this.beDirReceiveEdp);
            this.layoutControl1.Controls.Add(this.ceSaveIncomeEdp);
            this.layoutControl1.Controls.Add(this.cePreliminaryReconciliation);
            this.layoutControl1.Controls.Add(this.beDirSendPreliminary);
            this.layoutControl1.Controls.Add(this.beDirSendToVerifyPreliminary);
            this.layoutControl1.Controls.Add(this.beDirSendForSignPreliminary);
            this.layoutControl1.Location = new System.Drawing.Point(-9, -4);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(178, 345, 1107, 605);
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(833, 854);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // teUserName
            // 
            this.teUserName.Location = new System.Drawing.Point(219, 42);
            this.teUserName.Name = "teUserName";
            this.teUserName.Properties.ReadOnly = true;
            this.teUserName.Size = new System.Drawing.Size(590, 20);
            this.teUserName.StyleController = this.layoutControl1;
            this.teUserName.TabIndex = 110;
            // 
            // teUserCode
            // 
            this.teUserCode.Location = new System.Drawing.Point(219, 66);
            this.teUserCode.Name = "teUserCode";
            this.teUserCode.Properties.ReadOnly = true;
            this.teUserCode.Size = new System.Drawing.Size(590, 20);
            this.teUserCode.StyleController = this.layoutControl1;
            this.teUserCode.TabIndex = 111;
            // 
            // teOrganization
            // 
            this.teOrganization.Location = new System.Drawing.Point(219, 158);
            this.teOrganization.Name = "teOrganization";
            this.teOrganization.Properties.ReadOnly = true;
            this.teOrganization.Size = new System.Drawing.Size(590, 20);
            this.teOrganization.StyleController = this.layoutControl1;
            this.teOrganization.TabIndex = 112;
            // 
            // sbSelectUser
            // 
            this.sbSelectUser.Location = new System.Drawing.Point(24, 90);
            this.sbSelectUser.Name = "sbSelectUser";
            this.sbSelectUser.Size = new System.Drawing.Size(785, 22);
            this.sbSelectUser.StyleController = this.layoutControl1;
            this.sbSelectUser.TabIndex = 113;
            this.sbSelectUser.Text = "Выбрать";
            this.sbSelectUser.Click += new System.EventHandler(this.SbSelectUser_Click);
            // 
            // sbSelectOrganization
            // 
            this.sbSelectOrganization.Location = new System.Drawing.Point(24, 206);
            this.sbSelectOrganization.Name = "sbSelectOrganization";
            this.sbSelectOrganization.Size = new System.Drawing.Size(785, 22);
            this.sbSelectOrganization.StyleController = this.layoutControl1;
            this.sbSelectOrganization.TabIndex = 114;
            this.sbSelectOrganization.Text = "Выбрать";
            this.sbSelectOrganization.Click += new System.EventHandler(this.SbSelectOrganization_Click);
            // 
            // ceSaveOutTimeDir
            // 
            this.ceSaveOutTimeDir.Location = new System.Drawing.Point(24, 531);
            this.ceSaveOutTimeDir.Name = "ceSaveOutTimeDir";
            this.ceSaveOutTimeDir.Properties.Caption = "Сохранять отправленные файлы в папки с датами";
            this.ceSaveOutTimeDir.Size = new System.Drawing.Size(785, 19);
            this.ceSaveOutTimeDir.StyleController = this.layoutControl1;
            this.ceSaveOutTimeDir.TabIndex = 120;
            // 
            // ceNotSaveSendEDP
            // 
            this.ceNotSaveSendEDP.Location = new System.Drawing.Point(24, 787);
            this.ceNotSaveSendEDP.Name = "ceNotSaveSendEDP";
            this.ceNotSaveSendEDP.Properties.Caption = "Не сохранять отправленные пакеты EDT";
            this.ceNotSaveSendEDP.Size = new System.Drawing.Size(785, 19);
            this.ceNotSaveSendEDP.StyleController = this.layoutControl1;
            this.ceNotSaveSendEDP.TabIndex = 121;
            // 
            // ceSaveInTimeDir
            // 
            this.ceSaveInTimeDir.Location = new System.Drawing.Point(24, 300);
            this.ceSaveInTimeDir.Name = "ceSaveInTimeDir";
            this.ceSaveInTimeDir.Properties.Caption = "Сохранять принятые файлы в папки с датами";
            this.ceSaveInTimeDir.Size = new System.Drawing.Size(785, 19);
            this.ceSaveInTimeDir.StyleController = this.layoutControl1;
            this.ceSaveInTimeDir.TabIndex = 126;
            // 
            // ceDirReceivePrint
            // 
            this.ceDirReceivePrint.Location = new System.Drawing.Point(24, 442);
            this.ceDirReceivePrint.Name = "ceDirReceivePrint";
            this.ceDirReceivePrint.Properties.Caption = "Получать печатные формы документов";
            this.ceDirReceivePrint.Size = new System.Drawing.Size(785, 19);
            this.ceDirReceivePrint.StyleController = this.layoutControl1;
            this.ceDirReceivePrint.TabIndex = 127;
            this.ceDirReceivePrint.CheckedChanged += new System.EventHandler(this.CeDirReceivePrint_CheckedChanged);
            // 
            // beDirSend
            // 
            this.beDirSend.Location = new System.Drawing.Point(219, 554);
            this.beDirSend.Name = "beDirSend";
            this.beDirSend.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSend.Size = new System.Drawing.Size(590, 20);
            this.beDirSend.StyleController = this.layoutControl1;
            this.beDirSend.TabIndex = 128;
            this.beDirSend.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirSendToVerify
            // 
            this.beDirSendToVerify.Location = new System.Drawing.Point(219, 578);
            this.beDirSendToVerify.Name = "beDirSendToVerify";
            this.beDirSendToVerify.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSendToVerify.Size = new System.Drawing.Size(590, 20);
            this.beDirSendToVerify.StyleController = this.layoutControl1;
            this.beDirSendToVerify.TabIndex = 129;
            this.beDirSendToVerify.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirSendForSign
            // 
            this.beDirSendForSign.Location = new System.Drawing.Point(219, 602);
            this.beDirSendForSign.Name = "beDirSendForSign";
            this.beDirSendForSign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSendForSign.Size = new System.Drawing.Size(590, 20);
            this.beDirSendForSign.StyleController = this.layoutControl1;
            this.beDirSendForSign.TabIndex = 130;
            this.beDirSendForSign.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // cePreliminaryReconciliation
            // 
            this.cePreliminaryReconciliation.Location = new System.Drawing.Point(24, 626);
            this.cePreliminaryReconciliation.Name = "cePreliminaryReconciliation";
            this.cePreliminaryReconciliation.Properties.Caption = "Включить предварительную сверку документов";
            this.cePreliminaryReconciliation.Size = new System.Drawing.Size(785, 19);
            this.cePreliminaryReconciliation.StyleController = this.layoutControl1;
            this.cePreliminaryReconciliation.TabIndex = 141;
            this.cePreliminaryReconciliation.CheckedChanged += new System.EventHandler(this.CePreliminaryReconciliation_CheckedChanged);
            // 
            // beDirSendPreliminary
            // 
            this.beDirSendPreliminary.Location = new System.Drawing.Point(219, 649);
            this.beDirSendPreliminary.Name = "beDirSendPreliminary";
            this.beDirSendPreliminary.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSendPreliminary.Size = new System.Drawing.Size(590, 20);
            this.beDirSendPreliminary.StyleController = this.layoutControl1;
            this.beDirSendPreliminary.TabIndex = 142;
            this.beDirSendPreliminary.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirSendToVerifyPreliminary
            // 
            this.beDirSendToVerifyPreliminary.Location = new System.Drawing.Point(219, 673);
            this.beDirSendToVerifyPreliminary.Name = "beDirSendToVerifyPreliminary";
            this.beDirSendToVerifyPreliminary.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSendToVerifyPreliminary.Size = new System.Drawing.Size(590, 20);
            this.beDirSendToVerifyPreliminary.StyleController = this.layoutControl1;
            this.beDirSendToVerifyPreliminary.TabIndex = 143;
            this.beDirSendToVerifyPreliminary.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirSendForSignPreliminary
            // 
            this.beDirSendForSignPreliminary.Location = new System.Drawing.Point(219, 697);
            this.beDirSendForSignPreliminary.Name = "beDirSendForSignPreliminary";
            this.beDirSendForSignPreliminary.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSendForSignPreliminary.Size = new System.Drawing.Size(590, 20);
            this.beDirSendForSignPreliminary.StyleController = this.layoutControl1;
            this.beDirSendForSignPreliminary.TabIndex = 144;
            this.beDirSendForSignPreliminary.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirSent
            // 
            this.beDirSent.Location = new System.Drawing.Point(219, 763);
            this.beDirSent.Name = "beDirSent";
            this.beDirSent.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSent.Size = new System.Drawing.Size(590, 20);
            this.beDirSent.StyleController = this.layoutControl1;
            this.beDirSent.TabIndex = 131;
            this.beDirSent.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirSentSign
            // 
            this.beDirSentSign.Location = new System.Drawing.Point(219, 810);
            this.beDirSentSign.Name = "beDirSentSign";
            this.beDirSentSign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirSentSign.Size = new System.Drawing.Size(590, 20);
            this.beDirSentSign.StyleController = this.layoutControl1;
            this.beDirSentSign.TabIndex = 132;
            this.beDirSentSign.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirReceive
            // 
            this.beDirReceive.Location = new System.Drawing.Point(219, 323);
            this.beDirReceive.Name = "beDirReceive";
            this.beDirReceive.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirReceive.Size = new System.Drawing.Size(590, 20);
            this.beDirReceive.StyleController = this.layoutControl1;
            this.beDirReceive.TabIndex = 133;
            this.beDirReceive.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirReceiveSign
            // 
            this.beDirReceiveSign.Location = new System.Drawing.Point(219, 394);
            this.beDirReceiveSign.Name = "beDirReceiveSign";
            this.beDirReceiveSign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirReceiveSign.Size = new System.Drawing.Size(590, 20);
            this.beDirReceiveSign.StyleController = this.layoutControl1;
            this.beDirReceiveSign.TabIndex = 135;
            this.beDirReceiveSign.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirReceiveErr
            // 
            this.beDirReceiveErr.Location = new System.Drawing.Point(219, 418);
            this.beDirReceiveErr.Name = "beDirReceiveErr";
            this.beDirReceiveErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirReceiveErr.Size = new System.Drawing.Size(590, 20);
            this.beDirReceiveErr.StyleController = this.layoutControl1;
            this.beDirReceiveErr.TabIndex = 136;
            this.beDirReceiveErr.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // beDirReceivePrint
            // 
            this.beDirReceivePrint.Location = new System.Drawing.Point(219, 465);
            this.beDirReceivePrint.Name = "beDirReceivePrint";
            this.beDirReceivePrint.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirReceivePrint.Size = new System.Drawing.Size(590, 20);
            this.beDirReceivePrint.StyleController = this.layoutControl1;
            this.beDirReceivePrint.TabIndex = 137;
            this.beDirReceivePrint.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // sbGenerateFolders
            // 
            this.sbGenerateFolders.Location = new System.Drawing.Point(12, 244);
            this.sbGenerateFolders.Name = "sbGenerateFolders";
            this.sbGenerateFolders.Size = new System.Drawing.Size(809, 22);
            this.sbGenerateFolders.StyleController = this.layoutControl1;
            this.sbGenerateFolders.TabIndex = 138;
            this.sbGenerateFolders.Text = "Сгенерировать папки автоматически";
            this.sbGenerateFolders.Click += new System.EventHandler(this.SbGenerateFoldersClick);
            // 
            // teOrganizationCode
            // 
            this.teOrganizationCode.Location = new System.Drawing.Point(219, 182);
            this.teOrganizationCode.Name = "teOrganizationCode";
            this.teOrganizationCode.Properties.ReadOnly = true;
            this.teOrganizationCode.Size = new System.Drawing.Size(590, 20);
            this.teOrganizationCode.StyleController = this.layoutControl1;
            this.teOrganizationCode.TabIndex = 140;
            // 
            // beDirReceiveEdp
            // 
            this.beDirReceiveEdp.Location = new System.Drawing.Point(219, 370);
            this.beDirReceiveEdp.Name = "beDirReceiveEdp";
            this.beDirReceiveEdp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beDirReceiveEdp.Size = new System.Drawing.Size(590, 20);
            this.beDirReceiveEdp.StyleController = this.layoutControl1;
            this.beDirReceiveEdp.TabIndex = 135;
            this.beDirReceiveEdp.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.SelectNewDirectory);
            // 
            // ceSaveIncomeEdp
            // 
            this.ceSaveIncomeEdp.Location = new System.Drawing.Point(24, 347);
            this.ceSaveIncomeEdp.Name = "ceSaveIncomeEdp";
            this.ceSaveIncomeEdp.Properties.Caption = "Сохранять пакеты входящих документов с МЧД";
            this.ceSaveIncomeEdp.Size = new System.Drawing.Size(785, 19);
            this.ceSaveIncomeEdp.StyleController = this.layoutControl1;
            this.ceSaveIncomeEdp.TabIndex = 127;
            this.ceSaveIncomeEdp.CheckedChanged += new System.EventHandler(this.ceSaveIncomeEdp_CheckedChanged);
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lcgUser,
            this.lcgOrganization,
            this.layoutControlGroup3,
            this.layoutControlItem1,
            this.layoutControlGroup4});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(833, 854);
            this.Root.TextVisible = false;
            // 
            // lcgUser
            // 
            this.lcgUser.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem2});
            this.lcgUser.Location = new System.Drawing.Point(0, 0);
            this.lcgUser.Name = "lcgUser";
            this.lcgUser.Size = new System.Drawing.Size(813, 116);
            this.lcgUser.Text = "Пользователь";
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.teUserName;
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem4.Text = "Имя";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.teUserCode;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem5.Text = "Код";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.sbSelectUser;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(789, 26);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // lcgOrganization
            // 
            this.lcgOrganization.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem6,
            this.layoutControlItem3,
            this.layoutControlItem9});
            this.lcgOrganization.Location = new System.Drawing.Point(0, 116);
            this.lcgOrganization.Name = "lcgOrganization";
            this.lcgOrganization.Size = new System.Drawing.Size(813, 116);
            this.lcgOrganization.Text = "Организация";
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.teOrganization;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem6.Text = "Наименование";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.sbSelectOrganization;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(789, 26);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.teOrganizationCode;
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem9.Text = "Код";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem18,
            this.layoutBeDirSendToVerify,
            this.layoutBeDirSendForSign,
            this.lcgPreliminary,
            this.layoutControlItem21,
            this.layoutControlItem22,
            this.layoutControlItem13,
            this.layoutControlItem12});
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 489);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.Size = new System.Drawing.Size(813, 345);
            this.layoutControlGroup3.Text = "Исходящие документы";
            // 
            // layoutControlItem18
            // 
            this.layoutControlItem18.Control = this.beDirSend;
            this.layoutControlItem18.Location = new System.Drawing.Point(0, 23);
            this.layoutControlItem18.Name = "layoutControlItem18";
            this.layoutControlItem18.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem18.Text = "Отправляемые файлы:";
            this.layoutControlItem18.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutBeDirSendToVerify
            // 
            this.layoutBeDirSendToVerify.Control = this.beDirSendToVerify;
            this.layoutBeDirSendToVerify.Location = new System.Drawing.Point(0, 47);
            this.layoutBeDirSendToVerify.Name = "layoutBeDirSendToVerify";
            this.layoutBeDirSendToVerify.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirSendToVerify.Text = "Отчеты на ежедневную сверку:";
            this.layoutBeDirSendToVerify.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutBeDirSendForSign
            // 
            this.layoutBeDirSendForSign.Control = this.beDirSendForSign;
            this.layoutBeDirSendForSign.Location = new System.Drawing.Point(0, 71);
            this.layoutBeDirSendForSign.Name = "layoutBeDirSendForSign";
            this.layoutBeDirSendForSign.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirSendForSign.Text = "Отчеты, подлежащие согласованию:";
            this.layoutBeDirSendForSign.TextSize = new System.Drawing.Size(192, 13);
            // 
            // lcgPreliminary
            // 
            this.lcgPreliminary.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutCePreliminaryReconciliation,
            this.layoutBeDirSendPreliminary,
            this.layoutBeDirSendToVerifyPreliminary,
            this.layoutBeDirSendForSignPreliminary});
            this.lcgPreliminary.Location = new System.Drawing.Point(0, 95);
            this.lcgPreliminary.Name = "lcgPreliminary";
            this.lcgPreliminary.Size = new System.Drawing.Size(789, 137);
            this.lcgPreliminary.Text = "Предварительная сверка документов";
            // 
            // layoutCePreliminaryReconciliation
            // 
            this.layoutCePreliminaryReconciliation.Control = this.cePreliminaryReconciliation;
            this.layoutCePreliminaryReconciliation.Location = new System.Drawing.Point(0, 0);
            this.layoutCePreliminaryReconciliation.Name = "layoutCePreliminaryReconciliation";
            this.layoutCePreliminaryReconciliation.Size = new System.Drawing.Size(789, 23);
            this.layoutCePreliminaryReconciliation.TextSize = new System.Drawing.Size(0, 0);
            this.layoutCePreliminaryReconciliation.TextVisible = false;
            // 
            // layoutBeDirSendPreliminary
            // 
            this.layoutBeDirSendPreliminary.Control = this.beDirSendPreliminary;
            this.layoutBeDirSendPreliminary.Location = new System.Drawing.Point(0, 23);
            this.layoutBeDirSendPreliminary.Name = "layoutBeDirSendPreliminary";
            this.layoutBeDirSendPreliminary.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirSendPreliminary.Text = "Предварительные отправляемые файлы:";
            this.layoutBeDirSendPreliminary.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutBeDirSendToVerifyPreliminary
            // 
            this.layoutBeDirSendToVerifyPreliminary.Control = this.beDirSendToVerifyPreliminary;
            this.layoutBeDirSendToVerifyPreliminary.Location = new System.Drawing.Point(0, 47);
            this.layoutBeDirSendToVerifyPreliminary.Name = "layoutBeDirSendToVerifyPreliminary";
            this.layoutBeDirSendToVerifyPreliminary.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirSendToVerifyPreliminary.Text = "Предварительные отчеты на ежедневную сверку:";
            this.layoutBeDirSendToVerifyPreliminary.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutBeDirSendForSignPreliminary
            // 
            this.layoutBeDirSendForSignPreliminary.Control = this.beDirSendForSignPreliminary;
            this.layoutBeDirSendForSignPreliminary.Location = new System.Drawing.Point(0, 71);
            this.layoutBeDirSendForSignPreliminary.Name = "layoutBeDirSendForSignPreliminary";
            this.layoutBeDirSendForSignPreliminary.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirSendForSignPreliminary.Text = "Предварительные отчеты, подлежащие согласованию:";
            this.layoutBeDirSendForSignPreliminary.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem21
            // 
            this.layoutControlItem21.Control = this.beDirSent;
            this.layoutControlItem21.Location = new System.Drawing.Point(0, 232);
            this.layoutControlItem21.Name = "layoutControlItem21";
            this.layoutControlItem21.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem21.Text = "Отправленные файлы:";
            this.layoutControlItem21.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem22
            // 
            this.layoutControlItem22.Control = this.beDirSentSign;
            this.layoutControlItem22.Location = new System.Drawing.Point(0, 279);
            this.layoutControlItem22.Name = "layoutControlItem22";
            this.layoutControlItem22.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem22.Text = "Отправленные пакеты EDT:";
            this.layoutControlItem22.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.ceNotSaveSendEDP;
            this.layoutControlItem13.Location = new System.Drawing.Point(0, 256);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Size = new System.Drawing.Size(789, 23);
            this.layoutControlItem13.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem13.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.ceSaveOutTimeDir;
            this.layoutControlItem12.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(789, 23);
            this.layoutControlItem12.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.sbGenerateFolders;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 232);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(813, 26);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem8,
            this.layoutControlItem10,
            this.layoutControlItem11,
            this.layoutBeDirReceivePrint,
            this.layoutControlItem17,
            this.layoutControlItem16,
            this.layoutBeDirReceiveEdp,
            this.layoutControlItem14});
            this.layoutControlGroup4.Location = new System.Drawing.Point(0, 258);
            this.layoutControlGroup4.Name = "layoutControlGroup4";
            this.layoutControlGroup4.Size = new System.Drawing.Size(813, 231);
            this.layoutControlGroup4.Text = "Входящие документы";
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.beDirReceive;
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 23);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem8.Text = "Принятые файлы:";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.beDirReceiveSign;
            this.layoutControlItem10.Location = new System.Drawing.Point(0, 94);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem10.Text = "Принятые подписи:";
            this.layoutControlItem10.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.beDirReceiveErr;
            this.layoutControlItem11.Location = new System.Drawing.Point(0, 118);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new System.Drawing.Size(789, 24);
            this.layoutControlItem11.Text = "Принятые ошибочные файлы:";
            this.layoutControlItem11.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutBeDirReceivePrint
            // 
            this.layoutBeDirReceivePrint.Control = this.beDirReceivePrint;
            this.layoutBeDirReceivePrint.Location = new System.Drawing.Point(0, 165);
            this.layoutBeDirReceivePrint.Name = "layoutBeDirReceivePrint";
            this.layoutBeDirReceivePrint.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirReceivePrint.Text = "Принятые печатные формы:";
            this.layoutBeDirReceivePrint.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem17
            // 
            this.layoutControlItem17.Control = this.ceDirReceivePrint;
            this.layoutControlItem17.Location = new System.Drawing.Point(0, 142);
            this.layoutControlItem17.Name = "layoutControlItem17";
            this.layoutControlItem17.Size = new System.Drawing.Size(789, 23);
            this.layoutControlItem17.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem17.TextVisible = false;
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.ceSaveInTimeDir;
            this.layoutControlItem16.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem16.Name = "layoutControlItem16";
            this.layoutControlItem16.Size = new System.Drawing.Size(789, 23);
            this.layoutControlItem16.Text = "Сохранять принятые файлы в папки с датами";
            this.layoutControlItem16.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem16.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem16.TextToControlDistance = 0;
            this.layoutControlItem16.TextVisible = false;
            // 
            // layoutBeDirReceiveEdp
            // 
            this.layoutBeDirReceiveEdp.Control = this.beDirReceiveEdp;
            this.layoutBeDirReceiveEdp.CustomizationFormText = "Принятые пакеты с МЧД:";
            this.layoutBeDirReceiveEdp.Location = new System.Drawing.Point(0, 70);
            this.layoutBeDirReceiveEdp.Name = "layoutBeDirReceiveEdp";
            this.layoutBeDirReceiveEdp.Size = new System.Drawing.Size(789, 24);
            this.layoutBeDirReceiveEdp.Text = "Принятые пакеты с МЧД:";
            this.layoutBeDirReceiveEdp.TextSize = new System.Drawing.Size(192, 13);
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.ceSaveIncomeEdp;
            this.layoutControlItem14.CustomizationFormText = "layoutControlItem17";
            this.layoutControlItem14.Location = new System.Drawing.Point(0, 47);
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.Size = new System.Drawing.Size(789, 23);
            this.layoutControlItem14.Text = "layoutControlItem17";
            this.layoutControlItem14.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem14.TextVisible = false;
            // 
            // sbCancel
            // 
            this.sbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbCancel.Location = new System.Drawing.Point(733, 856);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(75, 23);
            this.sbCancel.TabIndex = 1;
            this.sbCancel.Text = "Отмена";
            this.sbCancel.Click += new System.EventHandler(this.SbCancel_Click);
            // 
            // sbOK
            // 
            this.sbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbOK.Location = new System.Drawing.Point(652, 856);
            this.sbOK.Name = "sbOK";
            this.sbOK.Size = new System.Drawing.Size(75, 23);
            this.sbOK.TabIndex = 2;
            this.sbOK.Text = "OK";
            this.sbOK.Click += new System.EventHandler(this.SbOK_Click);
            // 
            // FormSed2Client
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(820, 891);
            this.Controls.Add(this.sbOK);
            this.Controls.Add(this.sbCancel);
            this.Controls.Add(this.layoutControl1);
            this.Name = "FormSed2Client";
            this.Load += new System.EventHandler(this.FormSed2Client_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.teUserName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teUserCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teOrganization.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveOutTimeDir.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceNotSaveSendEDP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveInTimeDir.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceDirReceivePrint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSend.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendToVerify.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendForSign.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSent.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSentSign.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceiveSign.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceiveErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceivePrint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teOrganizationCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirReceiveEdp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSaveIncomeEdp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cePreliminaryReconciliation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendPreliminary.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendToVerifyPreliminary.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beDirSendForSignPreliminary.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgOrganization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendToVerify)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendForSign)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lcgPreliminary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutCePreliminaryReconciliation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendPreliminary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendToVerifyPreliminary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirSendForSignPreliminary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirReceivePrint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutBeDirReceiveEdp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraEditors.TextEdit teUserName;
        private DevExpress.XtraEditors.TextEdit teUserCode;
        private DevExpress.XtraEditors.TextEdit teOrganization;
        private DevExpress.XtraLayout.LayoutControlGroup lcgUser;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlGroup lcgOrganization;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraEditors.SimpleButton sbSelectUser;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SimpleButton sbSelectOrganization;
        private DevExpress.XtraEditors.CheckEdit ceSaveOutTimeDir;
        private DevExpress.XtraEditors.CheckEdit ceNotSaveSendEDP;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraEditors.CheckEdit ceSaveInTimeDir;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraEditors.CheckEdit ceDirReceivePrint;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.SimpleButton sbOK;
        private DevExpress.XtraEditors.ButtonEdit beDirSend;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem18;
        private DevExpress.XtraEditors.ButtonEdit beDirSendToVerify;
        private DevExpress.XtraEditors.ButtonEdit beDirSendForSign;
        private DevExpress.XtraEditors.ButtonEdit beDirSent;
        private DevExpress.XtraEditors.ButtonEdit beDirSentSign;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirSendToVerify;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirSendForSign;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem21;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraEditors.ButtonEdit beDirReceive;
        private DevExpress.XtraEditors.ButtonEdit beDirReceiveSign;
        private DevExpress.XtraEditors.ButtonEdit beDirReceiveErr;
        private DevExpress.XtraEditors.ButtonEdit beDirReceivePrint;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirReceivePrint;
        private DevExpress.XtraEditors.SimpleButton sbGenerateFolders;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.TextEdit teOrganizationCode;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraEditors.ButtonEdit beDirReceiveEdp;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirReceiveEdp;
        private DevExpress.XtraEditors.CheckEdit ceSaveIncomeEdp;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraEditors.CheckEdit cePreliminaryReconciliation;
        private DevExpress.XtraEditors.ButtonEdit beDirSendPreliminary;
        private DevExpress.XtraEditors.ButtonEdit beDirSendToVerifyPreliminary;
        private DevExpress.XtraEditors.ButtonEdit beDirSendForSignPreliminary;
        private DevExpress.XtraLayout.LayoutControlGroup lcgPreliminary;
        private DevExpress.XtraLayout.LayoutControlItem layoutCePreliminaryReconciliation;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirSendPreliminary;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirSendToVerifyPreliminary;
        private DevExpress.XtraLayout.LayoutControlItem layoutBeDirSendForSignPreliminary;
    }
}
