/*
 * Shows a caller-supplied DataTable in a read-only grid and hands back the row focused when OK is
 * pressed. The table is bound to the grid on Load, and its TableName becomes the window caption.
 * OK reads the focused row, stores it for SelectedRow, and sets DialogResult to OK, or to Cancel
 * when no row is focused. Callers show the form, then read SelectedRow after it closes with OK.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace CryptoPortal.Forms
{
    /// <summary>
    /// Generic form that shows any <see cref="DataTable"/> and lets
    /// the caller fetch the selected <see cref="DataRow"/>.
    /// </summary>
    public class FormSelectRecord : XtraForm
    {
        private readonly DataTable _dataTable;
        /// <summary>
        /// Stays null until OK is pressed with a focused row, and SelectedRow returns it.
        /// </summary>
        private DataRow _selectedRow;

        public FormSelectRecord(DataTable dataTable)
        {
            _dataTable = dataTable;
            InitializeComponent();
        }

        private void FormSelectRecord_Load(object sender, EventArgs e)
        {
            gcData.DataSource = _dataTable;
            Text = _dataTable.TableName;
        }

        private void SbOK_Click(object sender, EventArgs e)
        {
            // The grid is bound to a DataTable, so its focused row is a DataRowView; callers
            // receive the underlying DataRow. An empty table has no focused row: no selection.
            var rowView = (DataRowView)gvData.GetFocusedRow();
            _selectedRow = rowView?.Row;
            DialogResult = _selectedRow == null ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes without touching _selectedRow, so SelectedRow stays null.
        /// </summary>
        private void SbCancel_Click(object sender, EventArgs e) => Close();

        public DataRow SelectedRow => _selectedRow;

        private System.ComponentModel.IContainer components;
        private GridControl gcData;
        private GridView   gvData;
        private SimpleButton sbOK, sbCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            gcData = new GridControl();
            gvData  = new GridView();
            sbOK     = new SimpleButton();
            sbCancel = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)gcData).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gvData).BeginInit();
            SuspendLayout();

            // gcData
            gcData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gcData.Location = new System.Drawing.Point(12, 12);
            gcData.MainView = gvData;
            gcData.Name = "gcData";
            gcData.Size = new System.Drawing.Size(776, 409);
            gcData.TabIndex = 0;
            gcData.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gvData });

            // gvData
            gvData.GridControl = gcData;
            gvData.Name = "gvData";
            gvData.OptionsBehavior.Editable = false;

            // sbOK
            sbOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbOK.Location = new System.Drawing.Point(632, 435);
            sbOK.Name = "sbOK";
            sbOK.Size = new System.Drawing.Size(75, 23);
            sbOK.TabIndex = 1;
            sbOK.Text = "OK";
            sbOK.Click += new EventHandler(SbOK_Click);

            // sbCancel
            sbCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbCancel.Location = new System.Drawing.Point(713, 435);
            sbCancel.Name = "sbCancel";
            sbCancel.Size = new System.Drawing.Size(75, 23);
            sbCancel.TabIndex = 2;
            sbCancel.Text = "Отмена";
            sbCancel.Click += new EventHandler(SbCancel_Click);

            // Form
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 464);
            Controls.Add(sbCancel);
            Controls.Add(sbOK);
            Controls.Add(gcData);
            Name = "FormSelectRecord";
            Text = "FormSelectRecord";
            Load += new EventHandler(FormSelectRecord_Load);

            ((System.ComponentModel.ISupportInitialize)gcData).EndInit();
            ((System.ComponentModel.ISupportInitialize)gvData).EndInit();
            ResumeLayout(false);
        }
    }
}
