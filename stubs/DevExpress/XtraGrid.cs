// Stand-in for DevExpress WinForms (DevExpress.XtraGrid and its Views): a grid on the WinForms DataGridView
// showing its DataSource (a DataTable) row by row, and a view that reports the focused row.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        private BaseView mainView;

        public GridControl()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            BackgroundColor = System.Drawing.SystemColors.Window;
        }

        public BaseView MainView
        {
            get => mainView;
            set
            {
                mainView = value;
                if (value != null)
                    value.GridControl = this;
            }
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A grid column; CryptoPortal imports the namespace but the grid makes its columns from the DataTable.</summary>
    public class GridColumn
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : ISupportInitialize
    {
        private GridControl gridControl;

        public GridControl GridControl
        {
            get => gridControl;
            set
            {
                gridControl = value;
                OnGridControlChanged();
            }
        }

        internal virtual void OnGridControlChanged() { }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : BaseView
    {
        public GridView()
        {
            OptionsBehavior = new GridOptionsBehavior(this);
        }

        public string Name { get; set; }

        public GridOptionsBehavior OptionsBehavior { get; }

        /// <summary>The data item of the focused row: for a DataTable source, its DataRowView; null when there is none.</summary>
        public object GetFocusedRow() => GridControl?.CurrentRow?.DataBoundItem;

        internal override void OnGridControlChanged()
        {
            if (GridControl != null)
                GridControl.ReadOnly = !OptionsBehavior.Editable;
        }
    }

    public class GridOptionsBehavior
    {
        private readonly GridView view;
        private bool editable = true;

        internal GridOptionsBehavior(GridView view)
        {
            this.view = view;
        }

        public bool Editable
        {
            get => editable;
            set
            {
                editable = value;
                view.OnGridControlChanged();
            }
        }
    }
}
