/*
 * Wraps a read-only DataGridView bound through a BindingSource to the Certificate table of a
 * CertificateDataSet, and keeps the last loaded certificate sequence so that rows can be mapped
 * back to certificate objects by serial number. LoadCertificates optionally reduces the input to
 * one certificate per subject name, then rebuilds the table from it. Filter text is applied 500 ms
 * after the last keystroke, or at once on Enter. A preselection assigned to ChoosedCertificates is
 * applied on the next Layout event, and a right-click selects the clicked row and opens a menu
 * that shows or checks that certificate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using CryptographyInterface.Properties;

namespace CryptographyInterface
{
    public class CertificateGridView : UserControl
    {
        /// <summary>
        /// Сертификаты для загрузке
        /// </summary>
        private IEnumerable<ICommonCertificate> _certificates;

        /// <summary>
        /// Необходимо ли отображать по одному сертификату для каждого субъекта
        /// </summary>
        private bool _showOnlyUniqueSubjectNames;

        /// <summary>
        /// Необходимо ли отображать окно сертификата по двойному клику
        /// </summary>
        private bool _showCertificateOnDoubleClick;

        /// <summary>
        /// Сертификаты выбраныне по умолчанию
        /// </summary>
        private ICommonCertificate[] _choosedCertificates;

        /// <summary>
        /// Columns are fixed in the designer because AutoGenerateColumns is false, so a new table
        /// column only appears if a grid column with a matching DataPropertyName is added.
        /// </summary>
        protected DataGridView gridView;
        private TextBox filterTextBox;
        private Label FilterLabel;
        private BindingSource certificateBindingSource;
        private CertificateDataSet certificateDataSet;
        private DataGridViewImageColumn isValidColumn;
        private DataGridViewTextBoxColumn serialNumberColumn;
        private DataGridViewTextBoxColumn unstructuredNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn commonNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn organizationUnitDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn organizationDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn locationDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn areaDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn countryDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn emailDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn ValidFrom;
        private DataGridViewTextBoxColumn ValidTo;
        /// <summary>
        /// Acts as a debounce: it is restarted on each text change and stopped again when it fires,
        /// so the filter runs once per pause in typing.
        /// </summary>
        private Timer filterDelayTimer;
        private ContextMenuStrip certificateContextMenu;
        private ToolStripMenuItem showCertificateMenuITem;
        private ToolStripMenuItem checkCertificateMenuItem;
        private IContainer components = null;

        /// <summary>
        /// Выделенный сертификат
        /// </summary>
        private ICommonCertificate SelectedCertificate => gridView.SelectedRows.Count == 0 ? null : FindCertificate(gridView.SelectedRows[0]);

        /// <summary>
        /// Показывать по одному сертификату на субъекта
        /// </summary>
        public bool ShowOnlyUniqueSubjectNames
        {
            get => _showOnlyUniqueSubjectNames;
            set
            {
                // Changing this flag does not reduce rows that are already loaded, because the
                // one-per-subject reduction happens only in LoadCertificates, so it has to be set
                // before loading.
                _showOnlyUniqueSubjectNames = value;
                if (value)
                {
                    certificateDataSet.Certificate.AddFilterColumn(serialNumberColumn.DataPropertyName);
                    certificateDataSet.Certificate.AddFilterColumn(ValidFrom.DataPropertyName);
                    certificateDataSet.Certificate.AddFilterColumn(ValidTo.DataPropertyName);
                }
                else
                {
                    certificateDataSet.Certificate.RemoveFilterColumn(serialNumberColumn.DataPropertyName);
                    certificateDataSet.Certificate.RemoveFilterColumn(ValidFrom.DataPropertyName);
                    certificateDataSet.Certificate.RemoveFilterColumn(ValidTo.DataPropertyName);
                }
            }
        }

        /// <summary>
        /// Возвращает/задает значение, указывающее может ли отображаться столбец с результатами проверки сертификатов
        /// </summary>
        /// <value><c>true</c> если отображается, в противном случае <c>false</c></value>
        public bool ShowCheckResults
        {
            get => certificateDataSet.Certificate.ShowCheckResults;
            set
            {
                // The table flag is set before the rows are re-added, so that rebuilt rows are
                // created under the new setting.
                certificateDataSet.Certificate.ShowCheckResults = value;
                isValidColumn.Visible = value;

                // The rebuild reuses _certificates, which after a unique-subject load is the
                // reduced list; before any load there is nothing to rebuild.
                if (_certificates != null)
                {
                    certificateDataSet.Certificate.Clear();
                    foreach (var certificate in _certificates)
                        certificateDataSet.Certificate.AddCertificateRow(certificate);
                }
            }
        }

        /// <summary>
        /// Разрешить множественное выделение строк
        /// </summary>
        public bool MultiSelect
        {
            get => gridView.MultiSelect;
            set => gridView.MultiSelect = value;
        }

        /// <summary>
        /// Необходимо ли показывать окно сертификата двойному клику
        /// </summary>
        public bool ShowCertificateOnDoubleClick
        {
            get => _showCertificateOnDoubleClick;
            set
            {
                // Guards against subscribing the handler twice, which would open two certificate
                // windows per double click.
                if (_showCertificateOnDoubleClick == value)
                    return;

                _showCertificateOnDoubleClick = value;
                if (value)
                    gridView.CellDoubleClick += ShowDoubleClickedCertificate;
                else
                    gridView.CellDoubleClick -= ShowDoubleClickedCertificate;
            }
        }

        /// <summary>
        /// Выбранные сертфикаты
        /// </summary>
        public ICommonCertificate[] ChoosedCertificates
        {
            // Returns the current grid selection, not the array passed to the setter; the setter
            // only stores a pending preselection that ControlLayout consumes.
            get
            {
                var result = new ICommonCertificate[gridView.SelectedRows.Count];
                for (var i = 0; i < result.Length; i++)
                {
                    result[i] = FindCertificate(gridView.SelectedRows[i]);
                }
                return result;
            }
            set => _choosedCertificates = value;
        }

        /// <summary>
        /// Возвращает ширину колонок
        /// </summary>
        public int ColumnsWidth
        {
            get
            {
                // Sums the widths of all visible columns and the row header, plus 16; with the
                // designer widths and every column visible the columns alone add up to 1182.
                var result = 16;
                foreach (DataGridViewColumn column in gridView.Columns)
                    if (column.Visible)
                        result += column.Width;
                if (gridView.RowHeadersVisible)
                    result += gridView.RowHeadersWidth;
                return result;
            }
        }

        public CertificateGridView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because certificateDataSet is created there.
            certificateDataSet.Certificate.SetDefaultFilter();
        }

        /// <summary>
        /// Runs on every Layout event, but the pending list is applied only once and then set to
        /// null, so later layouts don't overwrite the user's selection; an empty array, as the
        /// dialog's designer assigns, just clears the grid's initial selection.
        /// </summary>
        private void ControlLayout(object sender, LayoutEventArgs e)
        {
            if (_choosedCertificates == null)
                return;

            gridView.ClearSelection();

            // FindRow throws CryptoException for a certificate that has no row, for example one
            // that was never loaded.
            foreach (var certificate in _choosedCertificates)
                FindRow(certificate).Selected = true;

            _choosedCertificates = null;
        }

        public void LoadCertificates(ICertificateStore store)
        {
            LoadCertificates(store.GetCertificates(false));
        }

        public void LoadCertificates(IEnumerable<ICommonCertificate> certificates)
        {
            // Keeps the first certificate for each subject name, comparing names through ToString;
            // for subjects A, B, A in that order, the first and second certificates are kept.
            if (ShowOnlyUniqueSubjectNames)
            {
                var result = new List<ICommonCertificate>();
                foreach (var certificate in certificates)
                {
                    var currentSubjectName = certificate.SubjectName;
                    if (result.TrueForAll(cert => cert.SubjectName.ToString() != currentSubjectName.ToString()))
                        result.Add(certificate);
                }
                certificates = result;
            }

            // Without the reduction this is the caller's sequence itself, which is enumerated
            // again on every row lookup and on every ShowCheckResults rebuild.
            _certificates = certificates;
            // Clearing first makes each load replace the rows instead of adding to them.
            certificateDataSet.Certificate.Clear();
            foreach (var certificate in certificates)
                certificateDataSet.Certificate.AddCertificateRow(certificate);
        }

        /// <summary>
        /// Возвращает сертификат, соответствующий ряду таблицы DataGridView
        /// </summary>
        /// <param name="row">исследуемый ряд</param>
        /// <returns>Сертфикат</returns>
        protected ICommonCertificate FindCertificate(DataGridViewRow row)
        {
            // Rows are tied to certificates only by the serial number cell, so if two loaded
            // certificates share a serial number, both rows resolve to the first of them; a serial
            // number with no match throws CryptoException.
            var serialNumber = (string)row.Cells[serialNumberColumn.Name].Value;
            foreach (var certificate in _certificates)
                if (certificate.SerialNumber == serialNumber)
                    return certificate;
            throw new CryptoException($"В коллекции не найден сертификат с серийным номером \"{serialNumber}\"");
        }

        /// <summary>
        /// Ищет и возвращает DataGridView строку, соответсвтующую сертификату
        /// </summary>
        /// <param name="certificate">Сертификат для поиска</param>
        /// <returns>Найденная строка</returns>
        protected DataGridViewRow FindRow(ICommonCertificate certificate)
        {
            // Makes a linear scan over all grid rows; the inverse of FindCertificate, matched on
            // the same serial number cell.
            foreach (DataGridViewRow row in gridView.Rows)
                if ((string)row.Cells[serialNumberColumn.Name].Value == certificate.SerialNumber)
                    return row;
            throw new CryptoException(
                $"В таблице отсутствует ряд  для сертификата с серийным номером \"{certificate.SerialNumber}\"");
        }

        /// <summary>
        /// Перехватчик события двойного клика по ячейке
        /// </summary>
        private void ShowDoubleClickedCertificate(object sender, DataGridViewCellEventArgs e)
        {
            // A row index of -1 means the column header row was double-clicked, which has no
            // certificate.
            if (e.RowIndex != -1)
                FindCertificate(gridView.Rows[e.RowIndex]).Show();
        }

        /// <summary>
        /// Перехватчик события выбора пункта контексного меню "Открыть сертификат"
        /// </summary>
        private void ShowSelectedCertificate(object sender, EventArgs e)
        {
            // Acts on the first entry of SelectedRows, so only one certificate is opened when
            // several are selected, and none when no row is selected.
            SelectedCertificate?.Show();
        }

        /// <summary>
        /// Перехватчик пункта контекстного меню "Проверить сертификат"
        /// </summary>
        private void CheckCertificate(object sender, EventArgs e)
        {
            // Opens whatever Check returns for the first selected certificate; with no selection
            // nothing happens.
            SelectedCertificate?.Check().Show();
        }

        /// <summary>
        /// Перехватчик события изменения текста в строке фильтра
        /// </summary>
        private void FilterTextChanged(object sender, EventArgs e)
        {
            // Switching Enabled off and on restarts the countdown, so typing "abc" quickly filters
            // only once, 500 ms after the "c".
            filterDelayTimer.Enabled = false;
            filterDelayTimer.Enabled = true;
        }

        /// <summary>
        /// Перехватчик события форматирования ячейки. Подставляет соответствующую картинку, если находит колонку с результатом проверки сертификата
        /// </summary>
        private void GridViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A null or DBNull check result is shown as valid; any other value is taken to be the
            // failure text, which becomes the tooltip next to the invalid icon.
            if (isValidColumn.Visible && gridView.Columns[e.ColumnIndex] == isValidColumn)
            {
                if (e.Value == null || e.Value == DBNull.Value)
                {
                    gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = @"Сертификат верен";
                    e.Value = Resources.Valid;
                }
                else
                {
                    gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = (string)e.Value;
                    e.Value = Resources.Invalid;
                }
            }
        }

        private void FilterCertificates(object sender, EventArgs e)
        {
            // Stops the timer so it fires only once, and also cancels a pending tick when Enter
            // triggers the filter directly.
            filterDelayTimer.Enabled = false;
            certificateDataSet.Certificate.Filter(filterTextBox.Text);
        }

        /// <summary>
        /// Перехватчик ввода клавиши, если текстовое поле пропустило <see cref="KeyEventArgs"/>
        /// </summary>
        private void FilterTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // On Enter the filter is applied without waiting for the timer, and marking the key
            // handled keeps the text box from processing the character.
            if (e.KeyChar == '\r')
            {
                FilterCertificates(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Перехватчик события нажатия мыши по ячейке. Необходим для выделения, если правая кнопка мыши нажата на ячейке
        /// </summary>
        private void GridViewCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Right-clicking a cell does not select its row by default, so the selection is
            // replaced here; the menu items then act on the row that was clicked.
            if (e.Button == MouseButtons.Right && e.RowIndex != -1)
            {
                // Deselects the first entry repeatedly, because clearing a row's selection removes
                // it from SelectedRows while the loop is running.
                while (((DataGridView)sender).SelectedRows.Count > 0)
                    ((DataGridView)sender).SelectedRows[0].Selected = false;
                ((DataGridView)sender).Rows[e.RowIndex].Selected = true;
            }
        }

        /// <summary>
        /// Перехватчик событя нажатия мыши по таблице (в том числе и за пределами ячеек). Отображает контекстное меню, если нажата правая кнопка мыши
        /// </summary>
        private void GridViewMouseClick(object sender, MouseEventArgs e)
        {
            // Opens the menu for a right-click anywhere in the grid, including the empty area,
            // where the menu items act on the existing selection, if any.
            if (e.Button == MouseButtons.Right)
            {
                certificateContextMenu.Show((Control)sender, e.X, e.Y);
            }
        }

        /// <summary>
        /// Перехватчик двойного клика по списку сертификатов
        /// </summary>
        public event EventHandler GridDoubleClick
        {
            // Forwards subscriptions to the inner grid, so handlers receive the DataGridView as
            // sender rather than this control.
            add => gridView.DoubleClick += value;
            remove => gridView.DoubleClick -= value;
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

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Инициализация
        /// </summary>
        private void InitializeComponent()
        {
            gridView = new DataGridView();
            isValidColumn = new DataGridViewImageColumn();
            serialNumberColumn = new DataGridViewTextBoxColumn();
            unstructuredNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            commonNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            organizationUnitDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            organizationDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            locationDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            areaDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            countryDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            emailDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            ValidFrom = new DataGridViewTextBoxColumn();
            ValidTo = new DataGridViewTextBoxColumn();
            certificateBindingSource = new BindingSource();
            certificateDataSet = new CertificateDataSet();
            certificateContextMenu = new ContextMenuStrip();
            showCertificateMenuITem = new ToolStripMenuItem();
            checkCertificateMenuItem = new ToolStripMenuItem();
            filterTextBox = new TextBox();
            FilterLabel = new Label();
            filterDelayTimer = new Timer();
            ((ISupportInitialize)gridView).BeginInit();
            ((ISupportInitialize)certificateBindingSource).BeginInit();
            ((ISupportInitialize)certificateDataSet).BeginInit();
            certificateContextMenu.SuspendLayout();
            SuspendLayout();
            // 
            // gridView
            // 
            gridView.AllowUserToAddRows = false;
            gridView.AllowUserToDeleteRows = false;
            gridView.AllowUserToOrderColumns = true;
            gridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gridView.AutoGenerateColumns = false;
            gridView.Columns.AddRange(new DataGridViewColumn[]
            {
                isValidColumn,
                serialNumberColumn,
                unstructuredNameDataGridViewTextBoxColumn,
                commonNameDataGridViewTextBoxColumn,
                organizationUnitDataGridViewTextBoxColumn,
                organizationDataGridViewTextBoxColumn,
                locationDataGridViewTextBoxColumn,
                areaDataGridViewTextBoxColumn,
                countryDataGridViewTextBoxColumn,
                emailDataGridViewTextBoxColumn,
                ValidFrom,
                ValidTo
            });
            gridView.DataSource = certificateBindingSource;
            gridView.Location = new System.Drawing.Point(0, 32);
            gridView.MultiSelect = false;
            gridView.Name = "gridView";
            gridView.ReadOnly = true;
            gridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridView.Size = new System.Drawing.Size(1226, 488);
            gridView.TabIndex = 0;
            gridView.CellFormatting += GridViewCellFormatting;
            gridView.CellMouseClick += GridViewCellMouseClick;
            gridView.MouseClick += GridViewMouseClick;
            // 
            // isValidColumn
            // 
            isValidColumn.DataPropertyName = "CheckResult";
            isValidColumn.HeaderText = "";
            isValidColumn.Name = "isValidColumn";
            isValidColumn.ReadOnly = true;
            isValidColumn.Width = 30;
            // 
            // serialNumberColumn
            // 
            serialNumberColumn.DataPropertyName = "SerialNumber";
            serialNumberColumn.HeaderText = "Серийный номер";
            serialNumberColumn.Name = "serialNumberColumn";
            serialNumberColumn.ReadOnly = true;
            serialNumberColumn.Width = 118;
            // 
            // unstructuredNameDataGridViewTextBoxColumn
            // 
            unstructuredNameDataGridViewTextBoxColumn.DataPropertyName = "UnstructuredName";
            unstructuredNameDataGridViewTextBoxColumn.HeaderText = "Неструктурированное имя";
            unstructuredNameDataGridViewTextBoxColumn.Name = "unstructuredNameDataGridViewTextBoxColumn";
            unstructuredNameDataGridViewTextBoxColumn.ReadOnly = true;
            unstructuredNameDataGridViewTextBoxColumn.Width = 167;
            // 
            // commonNameDataGridViewTextBoxColumn
            // 
            commonNameDataGridViewTextBoxColumn.DataPropertyName = "CommonName";
            commonNameDataGridViewTextBoxColumn.FillWeight = 400F;
            commonNameDataGridViewTextBoxColumn.HeaderText = "Общее имя";
            commonNameDataGridViewTextBoxColumn.Name = "commonNameDataGridViewTextBoxColumn";
            commonNameDataGridViewTextBoxColumn.ReadOnly = true;
            commonNameDataGridViewTextBoxColumn.Width = 174;
            // 
            // organizationUnitDataGridViewTextBoxColumn
            // 
            organizationUnitDataGridViewTextBoxColumn.DataPropertyName = "OrganizationUnit";
            organizationUnitDataGridViewTextBoxColumn.HeaderText = "Подразделение";
            organizationUnitDataGridViewTextBoxColumn.Name = "organizationUnitDataGridViewTextBoxColumn";
            organizationUnitDataGridViewTextBoxColumn.ReadOnly = true;
            organizationUnitDataGridViewTextBoxColumn.Width = 112;
            // 
            // organizationDataGridViewTextBoxColumn
            // 
            organizationDataGridViewTextBoxColumn.DataPropertyName = "Organization";
            organizationDataGridViewTextBoxColumn.HeaderText = "Организация";
            organizationDataGridViewTextBoxColumn.Name = "organizationDataGridViewTextBoxColumn";
            organizationDataGridViewTextBoxColumn.ReadOnly = true;
            organizationDataGridViewTextBoxColumn.Width = 99;
            // 
            // locationDataGridViewTextBoxColumn
            // 
            locationDataGridViewTextBoxColumn.DataPropertyName = "Location";
            locationDataGridViewTextBoxColumn.HeaderText = "Город";
            locationDataGridViewTextBoxColumn.Name = "locationDataGridViewTextBoxColumn";
            locationDataGridViewTextBoxColumn.ReadOnly = true;
            locationDataGridViewTextBoxColumn.Width = 62;
            // 
            // areaDataGridViewTextBoxColumn
            // 
            areaDataGridViewTextBoxColumn.DataPropertyName = "Area";
            areaDataGridViewTextBoxColumn.HeaderText = "Область";
            areaDataGridViewTextBoxColumn.Name = "areaDataGridViewTextBoxColumn";
            areaDataGridViewTextBoxColumn.ReadOnly = true;
            areaDataGridViewTextBoxColumn.Width = 75;
            // 
            // countryDataGridViewTextBoxColumn
            // 
            countryDataGridViewTextBoxColumn.DataPropertyName = "Country";
            countryDataGridViewTextBoxColumn.HeaderText = "Страна";
            countryDataGridViewTextBoxColumn.Name = "countryDataGridViewTextBoxColumn";
            countryDataGridViewTextBoxColumn.ReadOnly = true;
            countryDataGridViewTextBoxColumn.Width = 68;
            // 
            // emailDataGridViewTextBoxColumn
            // 
            emailDataGridViewTextBoxColumn.DataPropertyName = "Email";
            emailDataGridViewTextBoxColumn.HeaderText = "Email";
            emailDataGridViewTextBoxColumn.Name = "emailDataGridViewTextBoxColumn";
            emailDataGridViewTextBoxColumn.ReadOnly = true;
            emailDataGridViewTextBoxColumn.Width = 57;
            // 
            // ValidFrom
            // 
            ValidFrom.DataPropertyName = "ValidFrom";
            ValidFrom.HeaderText = "Действителен с";
            ValidFrom.Name = "ValidFrom";
            ValidFrom.ReadOnly = true;
            ValidFrom.Width = 110;
            // 
            // ValidTo
            // 
            ValidTo.DataPropertyName = "ValidTo";
            ValidTo.HeaderText = "Действителен по";
            ValidTo.Name = "ValidTo";
            ValidTo.ReadOnly = true;
            ValidTo.Width = 110;
            // 
            // certificateBindingSource
            // 
            certificateBindingSource.DataMember = "Certificate";
            certificateBindingSource.DataSource = certificateDataSet;
            // 
            // certificateDataSet
            // 
            certificateDataSet.DataSetName = "CertificateDataSet";
            certificateDataSet.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // 
            // certificateContextMenu
            // 
            certificateContextMenu.Items.AddRange(new ToolStripItem[]
            {
                showCertificateMenuITem,
                checkCertificateMenuItem
            });
            certificateContextMenu.Name = "certificateContextMenu";
            certificateContextMenu.Size = new System.Drawing.Size(153, 70);
            // 
            // showCertificateMenuITem
            // 
            showCertificateMenuITem.Name = "showCertificateMenuITem";
            showCertificateMenuITem.Size = new System.Drawing.Size(140, 22);
            showCertificateMenuITem.Text = "Открыть";
            showCertificateMenuITem.Click += ShowSelectedCertificate;
            // 
            // checkCertificateMenuItem
            // 
            checkCertificateMenuItem.Name = "checkCertificateMenuItem";
            checkCertificateMenuItem.Size = new System.Drawing.Size(152, 22);
            checkCertificateMenuItem.Text = "Проверить";
            checkCertificateMenuItem.Click += CheckCertificate;
            // 
            // filterTextBox
            // 
            filterTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            filterTextBox.Location = new System.Drawing.Point(309, 6);
            filterTextBox.Name = "filterTextBox";
            filterTextBox.Size = new System.Drawing.Size(917, 20);
            filterTextBox.TabIndex = 3;
            filterTextBox.TextChanged += FilterTextChanged;
            filterTextBox.KeyPress += FilterTextBoxKeyPress;
            // 
            // FilterLabel
            // 
            FilterLabel.AutoSize = true;
            FilterLabel.Location = new System.Drawing.Point(12, 9);
            FilterLabel.Name = "FilterLabel";
            FilterLabel.Size = new System.Drawing.Size(291, 13);
            FilterLabel.TabIndex = 4;
            FilterLabel.Text = "Введите текст для фильтрования списка сертификатов";
            // 
            // filterDelayTimer
            // 
            filterDelayTimer.Interval = 500;
            filterDelayTimer.Tick += FilterCertificates;
            // 
            // CertificateGridView
            // 
            Controls.Add(FilterLabel);
            Controls.Add(filterTextBox);
            Controls.Add(gridView);
            Name = "CertificateGridView";
            RightToLeft = RightToLeft.No;
            Size = new System.Drawing.Size(1229, 523);
            Layout += ControlLayout;
            ((ISupportInitialize)gridView).EndInit();
            ((ISupportInitialize)certificateBindingSource).EndInit();
            ((ISupportInitialize)certificateDataSet).EndInit();
            certificateContextMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
