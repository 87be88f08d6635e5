// Stand-in for DevExpress WinForms (DevExpress.XtraTab): a tab control and its pages on the WinForms TabControl.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private XtraTabPage requestedPage;

        /// <summary>True stretches the tab headers over the whole width.</summary>
        public DefaultBoolean HeaderAutoFill
        {
            get => SizeMode == TabSizeMode.FillToRight ? DefaultBoolean.True : DefaultBoolean.Default;
            set => SizeMode = value == DefaultBoolean.True ? TabSizeMode.FillToRight : TabSizeMode.Normal;
        }

        /// <summary>A page not added yet is selected as soon as it is added.</summary>
        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set
            {
                requestedPage = value;
                if (TabPages.Contains(value))
                    SelectedTab = value;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control == requestedPage)
                SelectedTab = requestedPage;
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public class XtraTabPage : TabPage
    {
        public PageAppearance Appearance { get; } = new PageAppearance();
    }

    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
    }
}
