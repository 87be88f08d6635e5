// Stand-in for DevExpress WinForms (DevExpress.XtraLayout, DevExpress.XtraLayout.Utils): a layout control that
// stacks its items top to bottom (in the order of their Location), each with its caption to the left of its
// control, groups framed under their captions. Hidden items and groups (LayoutVisibility.Never) hide their
// controls and give up their space; a disabled group disables the controls inside it.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>
    /// Only two values are defined here; the DevExpress enum also has OnlyInCustomization and
    /// OnlyInRuntime.
    /// </summary>
    public enum LayoutVisibility { Always, Never }
}

namespace DevExpress.XtraLayout
{
    public enum TextAlignModeItem { UseParentOptions, CustomSize }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutControl : ScrollableControl, ISupportInitialize, IStyleController
    {
        private const int Indent = 12, Header = 22, Gap = 2;
        private readonly List<KeyValuePair<Rectangle, string>> frames = new List<KeyValuePair<Rectangle, string>>();
        private readonly Dictionary<LayoutControlItem, Label> captions = new Dictionary<LayoutControlItem, Label>();
        private LayoutControlGroup root;
        private bool arranging;
        private int captionWidth;

        public LayoutControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            AutoScroll = true;
        }

        public LayoutControlGroup Root
        {
            get => root;
            set
            {
                root = value;
                value.Owner = this;
                Arrange();
            }
        }

        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() => Arrange();

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Arrange();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            foreach (var frame in frames)
            {
                var r = frame.Key;
                e.Graphics.FillRectangle(SystemBrushes.ControlLight, r.X, r.Y, r.Width, Header - 4);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
                TextRenderer.DrawText(e.Graphics, frame.Value, new Font(Font, FontStyle.Bold), new Point(r.X + 6, r.Y + 3), ForeColor);
            }
        }

        /// <summary>Places every shown item; called on layout and whenever an item's visibility changes.</summary>
        internal void Arrange()
        {
            if (arranging || root == null)
                return;
            arranging = true;
            SuspendLayout();
            frames.Clear();
            captionWidth = root.AllItems().Where(i => i.IsShown && i.TextVisible && !string.IsNullOrEmpty(i.Text))
                .Select(i => TextRenderer.MeasureText(i.Text, Font).Width).DefaultIfEmpty(0).Max();
            AutoScrollMinSize = new Size(0, ArrangeGroup(root, Indent, Indent, ClientSize.Width - 2 * Indent) + Indent);
            ResumeLayout(false);
            arranging = false;
            Invalidate();
        }

        private int ArrangeGroup(LayoutControlGroup group, int x, int y, int width)
        {
            // Items are stacked in a single column, ordered by Location, and each spans the full
            // width; only Size.Height is read. DevExpress places each item at its own Location and
            // Size, so items that share a row sit side by side there but one below another here.
            foreach (var item in group.Items.OrderBy(i => i.Location.Y).ThenBy(i => i.Location.X))
            {
                if (item is LayoutControlGroup inner)
                {
                    if (!inner.IsShown)
                    {
                        ArrangeGroup(inner, x, y, width);
                        continue;
                    }
                    if (!inner.GroupBordersVisible)
                    {
                        y = ArrangeGroup(inner, x, y, width);
                        continue;
                    }
                    var top = y;
                    y = ArrangeGroup(inner, x + Indent, y + Header + Gap, width - 2 * Indent) + Indent / 2;
                    frames.Add(new KeyValuePair<Rectangle, string>(new Rectangle(x, top, width, y - top), inner.TextVisible ? inner.Text : ""));
                    y += Gap * 2;
                }
                else
                {
                    y = ArrangeItem((LayoutControlItem)item, x, y, width);
                }
            }
            return y;
        }

        private int ArrangeItem(LayoutControlItem item, int x, int y, int width)
        {
            captions.TryGetValue(item, out var caption);
            var showCaption = item.IsShown && item.TextVisible && !string.IsNullOrEmpty(item.Text);
            if (showCaption && caption == null)
            {
                caption = new Label { AutoSize = false, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
                captions[item] = caption;
                Controls.Add(caption);
            }
            if (caption != null)
            {
                caption.Visible = showCaption;
                caption.Text = item.Text;
            }
            if (!item.IsShown || item.Control == null)
                return y;
            if (caption != null)
                caption.Enabled = item.Control.Enabled;
            var height = item.Size.Height > 0 ? item.Size.Height : item.Control.Height + 2 * Gap;
            var textWidth = 0;
            if (showCaption)
            {
                textWidth = (item.TextAlignMode == TextAlignModeItem.CustomSize ? item.TextSize.Width : captionWidth)
                    + item.TextToControlDistance;
                caption.Bounds = new Rectangle(x + AutoScrollPosition.X, y + AutoScrollPosition.Y, textWidth - item.TextToControlDistance, height);
            }
            item.Control.Bounds = new Rectangle(x + textWidth + AutoScrollPosition.X, y + Gap + AutoScrollPosition.Y,
                width - textWidth, height - 2 * Gap);
            return y + height;
        }
    }

    public abstract class BaseLayoutItem : ISupportInitialize
    {
        private LayoutVisibility visibility;

        public string Name { get; set; }

        public string Text { get; set; }

        public bool TextVisible { get; set; } = true;

        public Point Location { get; set; }

        public Size Size { get; set; }

        public LayoutVisibility Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                ApplyVisibility();
                LayoutControl?.Arrange();
            }
        }

        internal LayoutControlGroup Parent { get; set; }

        internal bool IsShown => visibility != LayoutVisibility.Never && (Parent == null || Parent.IsShown);

        internal virtual LayoutControl LayoutControl => Parent?.LayoutControl;

        internal abstract void ApplyVisibility();

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }

        public string CustomizationFormText { get; set; }

        public Size TextSize { get; set; }

        public TextAlignModeItem TextAlignMode { get; set; }

        public int TextToControlDistance { get; set; } = 5;

        internal override void ApplyVisibility()
        {
            if (Control != null)
                Control.Visible = IsShown;
        }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        private bool enabled = true;

        public LayoutControlGroup()
        {
            Items = new LayoutGroupItemCollection(this);
        }

        public LayoutGroupItemCollection Items { get; }

        /// <summary>
        /// This value is stored only, and the arrangement ignores it: a group without borders never
        /// adds indents here, while in DevExpress this option turns on indents for a borderless
        /// group.
        /// </summary>
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }

        public bool GroupBordersVisible { get; set; } = true;

        /// <summary>Enables or disables every control inside the group.</summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                foreach (var item in Items)
                {
                    if (item is LayoutControlGroup group)
                        group.Enabled = value;
                    else if (((LayoutControlItem)item).Control is Control control)
                        control.Enabled = value;
                }
            }
        }

        internal LayoutControl Owner { get; set; }

        internal IEnumerable<LayoutControlItem> AllItems() =>
            Items.SelectMany(i => i is LayoutControlGroup g ? g.AllItems() : new[] { (LayoutControlItem)i });

        internal override LayoutControl LayoutControl => Owner ?? base.LayoutControl;

        internal override void ApplyVisibility()
        {
            foreach (var item in Items)
                item.ApplyVisibility();
        }
    }

    public class LayoutGroupItemCollection : Collection<BaseLayoutItem>
    {
        private readonly LayoutControlGroup group;

        internal LayoutGroupItemCollection(LayoutControlGroup group)
        {
            this.group = group;
        }

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (var item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            item.Parent = group;
            base.InsertItem(index, item);
        }
    }
}
