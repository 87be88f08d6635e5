/*
 * Defines an abstract modal form that lists certificates in a CertificateGridView, with OK and
 * Cancel buttons that close it with DialogResult.OK or DialogResult.Cancel. Derived dialogs pass
 * two display flags, which the constructor forwards to the grid before sizing the form to fit the
 * grid's visible columns. Callers fill the list afterwards through either LoadCertificates
 * overload, and both simply delegate to the grid.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace CryptographyInterface
{
    public abstract class CertificateDialog : Form
    {
        /// <summary>
        /// Кнопка подтверждения выбора сертификата
        /// </summary>
        protected Button OKButton;

        /// <summary>
        /// Has three columns, of which only the first stretches; the grid spans all three in the
        /// top row, and OK and Cancel sit in the next row.
        /// </summary>
        protected TableLayoutPanel MainPanel;

        /// <summary>
        /// Кнопка закрытия окна выбора сертификата
        /// </summary>
        protected Button CloseButton;

        /// <summary>
        /// Окно списка сертификатов
        /// </summary>
        protected CertificateGridView MainGridView;

        /// <summary>
        /// Необходимая переменная конструктора.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Создание экземпляра класса <see cref="CertificateDialog"/>
        /// </summary>
        /// <param name="showCheckResults"></param>
        /// <param name="showOnlyUniqueSubjectNames"></param>
        protected CertificateDialog(bool showCheckResults, bool showOnlyUniqueSubjectNames)
        {
            // Must come first because it creates MainGridView, and the designer code there also
            // resets both flags to false, so the constructor arguments have to be applied after
            // it.
            InitializeComponent();
            MainGridView.ShowCheckResults = showCheckResults;
            MainGridView.ShowOnlyUniqueSubjectNames = showOnlyUniqueSubjectNames;
            // Runs after ShowCheckResults is set because ColumnsWidth counts only visible columns,
            // so hiding the 30-pixel check-result column makes the form 30 pixels narrower.
            Width = MainGridView.ColumnsWidth + 13;
        }

        /// <summary>
        /// Загрузка сертификатов из стора
        /// </summary>
        /// <param name="store">Стор с сертификатами</param>
        public void LoadCertificates(ICertificateStore store)
        {
            MainGridView.LoadCertificates(store);
        }

        /// <summary>
        /// Загрузка сертификатов
        /// </summary>
        /// <param name="certificates"></param>
        public void LoadCertificates(System.Collections.Generic.IEnumerable<ICommonCertificate> certificates)
        {
            MainGridView.LoadCertificates(certificates);
        }

        /// <summary>
        /// Очищение ресурсов, используемых элементом управления
        /// </summary>
        /// <param name="disposing">Принимает истинное значение, если управляемые ресурсы должны быть уничтожены; в противном случае ложно</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Инициализация
        /// </summary>
        private void InitializeComponent()
        {
            OKButton = new Button();
            MainPanel = new TableLayoutPanel();
            CloseButton = new Button();
            MainGridView = new CertificateGridView();
            MainPanel.SuspendLayout();
            SuspendLayout();
            // 
            // OKButton
            // 
            OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OKButton.DialogResult = DialogResult.OK;
            OKButton.Location = new System.Drawing.Point(859, 523);
            OKButton.Name = "OKButton";
            OKButton.Size = new System.Drawing.Size(80, 24);
            OKButton.TabIndex = 1;
            OKButton.Text = "ОК";
            OKButton.UseVisualStyleBackColor = true;
            // 
            // MainPanel
            // 
            MainPanel.ColumnCount = 3;
            MainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            MainPanel.ColumnStyles.Add(new ColumnStyle());
            MainPanel.ColumnStyles.Add(new ColumnStyle());
            MainPanel.Controls.Add(CloseButton, 2, 1);
            MainPanel.Controls.Add(MainGridView, 0, 0);
            MainPanel.Controls.Add(OKButton, 1, 1);
            MainPanel.Dock = DockStyle.Fill;
            MainPanel.Location = new System.Drawing.Point(0, 0);
            MainPanel.Name = "MainPanel";
            MainPanel.RowCount = 1;
            MainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MainPanel.RowStyles.Add(new RowStyle());
            MainPanel.Size = new System.Drawing.Size(1028, 550);
            MainPanel.TabIndex = 4;
            // 
            // CloseButton
            // 
            CloseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            CloseButton.DialogResult = DialogResult.Cancel;
            CloseButton.Location = new System.Drawing.Point(945, 523);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new System.Drawing.Size(80, 24);
            CloseButton.TabIndex = 2;
            CloseButton.Text = "Отмена";
            CloseButton.UseVisualStyleBackColor = true;
            // 
            // MainGridView
            // 
            MainGridView.ChoosedCertificates = new ICommonCertificate[0];
            MainPanel.SetColumnSpan(MainGridView, 3);
            MainGridView.Dock = DockStyle.Fill;
            MainGridView.Location = new System.Drawing.Point(3, 3);
            MainGridView.MultiSelect = false;
            MainGridView.Name = "MainGridView";
            MainGridView.RightToLeft = RightToLeft.No;
            MainGridView.ShowCertificateOnDoubleClick = false;
            MainGridView.ShowCheckResults = false;
            MainGridView.ShowOnlyUniqueSubjectNames = false;
            MainGridView.Size = new System.Drawing.Size(1022, 514);
            MainGridView.TabIndex = 3;
            // 
            // CertificateDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1028, 550);
            Controls.Add(MainPanel);
            Name = "CertificateDialog";
            RightToLeft = RightToLeft.No;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Сертификаты";
            MainPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
