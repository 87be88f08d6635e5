// Stand-in for DevExpress WinForms (DevExpress.XtraEditors): the form base, buttons, labels, editors and panels
// CryptoPortal's forms use, each built on an ordinary WinForms control so the screens show and work.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>What can be given to an editor's StyleController (a LayoutControl).</summary>
    public interface IStyleController
    {
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            Appearance.Changed += () =>
            {
                if (Appearance.Options.UseBackColor)
                    BackColor = Appearance.BackColor;
            };
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class SimpleButton : Button
    {
        /// <summary>
        /// StyleController is only stored in this stub, and no appearance is taken from it; in
        /// DevExpress, the assigned controller's style settings apply to the control.
        /// </summary>
        public IStyleController StyleController { get; set; }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A one-line text editor: a TextBox inside, kept in step with Text/EditValue and Properties.</summary>
    public class TextEdit : Panel
    {
        internal readonly TextBox Box = new TextBox { Dock = DockStyle.Fill };

        public TextEdit() : this(new RepositoryItemTextEdit()) { }

        internal TextEdit(RepositoryItemTextEdit properties, bool multiline = false)
        {
            Box.Multiline = multiline;
            Box.ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None;
            Properties = properties;
            properties.Changed += ApplyProperties;
            Controls.Add(Box);
            Box.TextChanged += (s, e) => OnTextChanged(e);
            Box.KeyPress += (s, e) =>
            {
                var text = Box.Text.Remove(Box.SelectionStart, Box.SelectionLength).Insert(Box.SelectionStart, e.KeyChar.ToString());
                if (!char.IsControl(e.KeyChar) && !AllowsTyped(text))
                    e.Handled = true;
            };
            ApplyProperties();
        }

        public RepositoryItemTextEdit Properties { get; }

        public IStyleController StyleController { get; set; }

        public override string Text
        {
            get => Box.Text;
            set => Box.Text = value;
        }

        /// <summary>
        /// EditValue is kept as text in this stub: an assigned value comes back as its
        /// Convert.ToString string, so a null comes back empty. In DevExpress, EditValue keeps the
        /// object that was assigned and Text only displays it.
        /// </summary>
        public virtual object EditValue
        {
            get => Text;
            set => Text = Convert.ToString(value);
        }

        internal virtual bool AllowsTyped(string text) => Properties.Mask.Allows(text);

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Box.Focus();
        }

        private void ApplyProperties()
        {
            Box.ReadOnly = Properties.ReadOnly;
            Box.PasswordChar = Properties.PasswordChar;
            // A MaxLength of 0 or less becomes the TextBox default of 32767 characters here, while
            // in DevExpress a MaxLength of 0 means the length is unlimited.
            Box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            Box.CharacterCasing = Properties.CharacterCasing;
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : base(new RepositoryItemMemoEdit(), true) { }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
    }

    /// <summary>A text editor with buttons on its right; a click raises ButtonClick with the editor as sender.</summary>
    public class ButtonEdit : TextEdit
    {
        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }

        internal ButtonEdit(RepositoryItemButtonEdit properties) : base(properties)
        {
            properties.Buttons.Added += AddButton;
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public event ButtonPressedEventHandler ButtonClick;

        internal virtual void AddButton(EditorButton button)
        {
            var control = new EditorButtonControl(button.Kind == ButtonPredefines.Combo ? "▼" : "...");
            control.Click += (s, e) => OnButtonClick();
            Controls.Add(control);
        }

        /// <summary>
        /// The event arguments are built without the clicked button, so a handler cannot tell the
        /// buttons apart; in DevExpress, e.Button is the EditorButton that was clicked.
        /// </summary>
        internal virtual void OnButtonClick() => ButtonClick?.Invoke(this, new ButtonPressedEventArgs());
    }

    /// <summary>A button painted at the right edge of an editor.</summary>
    internal class EditorButtonControl : Button
    {
        public EditorButtonControl(string text)
        {
            Text = text;
            Dock = DockStyle.Right;
            Width = 22;
            TabStop = false;
            Padding = Padding.Empty;
            Font = new Font(FontFamily.GenericSansSerif, 6.5f);
        }
    }

    /// <summary>Up and down arrows of a SpinEdit.</summary>
    internal class SpinButtonsControl : Control
    {
        public SpinButtonsControl()
        {
            Dock = DockStyle.Right;
            Width = 17;
            TabStop = false;
            SetStyle(ControlStyles.Selectable, false);
        }

        public event Action<int> Spin;

        protected override void OnPaint(PaintEventArgs e)
        {
            var half = Height / 2;
            ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, 0, Width, half), ScrollButton.Up, ButtonState.Normal);
            ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(0, half, Width, Height - half), ScrollButton.Down, ButtonState.Normal);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Spin?.Invoke(e.Y < Height / 2 ? 1 : -1);
        }
    }

    /// <summary>
    /// A number editor: EditValue is a decimal kept within MinValue..MaxValue (whole when IsFloatValue is false);
    /// typed text is taken when the editor is left or Enter is pressed, the arrows and Up/Down keys step by one.
    /// </summary>
    public class SpinEdit : ButtonEdit
    {
        private decimal value;

        public SpinEdit() : base(new RepositoryItemSpinEdit())
        {
            Box.Text = "0";
            Box.Leave += (s, e) => Commit();
            Box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    Commit();
                else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                {
                    Commit();
                    // The Up/Down keys and the spin arrows always move the value by exactly one,
                    // whereas DevExpress SpinEdit steps by the Increment set in its properties.
                    EditValue = value + (e.KeyCode == Keys.Up ? 1 : -1);
                    e.Handled = true;
                }
            };
        }

        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        public event EventHandler EditValueChanged;

        public override object EditValue
        {
            get => value;
            set
            {
                var fitted = Properties.Fit(Convert.ToDecimal(value, CultureInfo.CurrentCulture));
                var changed = fitted != this.value;
                this.value = fitted;
                Box.Text = fitted.ToString(CultureInfo.CurrentCulture);
                if (changed)
                    EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override bool AllowsTyped(string text) =>
            text.All(c => char.IsDigit(c) || c == '-' || (Properties.IsFloatValue && (c == '.' || c == ',')));

        internal override void AddButton(EditorButton button)
        {
            var spin = new SpinButtonsControl();
            spin.Spin += step =>
            {
                Commit();
                EditValue = value + step;
            };
            Controls.Add(spin);
        }

        private void Commit()
        {
            var text = Box.Text.Replace(",", ".");
            EditValue = decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var typed) ? typed : value;
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties.Changed += () => Text = Properties.Caption;
        }

        public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();

        public IStyleController StyleController { get; set; }
    }

    /// <summary>The drop-down list of a CheckedComboBoxEdit; its Items are the editor's CheckedListBoxItems.</summary>
    public class CheckedListBoxControl : CheckedListBox
    {
        private readonly List<CheckedListBoxItem> items;

        internal CheckedListBoxControl(List<CheckedListBoxItem> items)
        {
            this.items = items;
            CheckOnClick = true;
            BorderStyle = BorderStyle.None;
            foreach (var item in items)
                base.Items.Add(item, item.CheckState);
        }

        public new IEnumerable<CheckedListBoxItem> Items => items;
    }

    /// <summary>
    /// A text editor whose combo button drops down its items with check boxes. The list is made when first
    /// dropped down (InternalListBox is null until then); checking an item rewrites Text as "A, B, C", and each
    /// drop-down checks the items named in Text.
    /// </summary>
    public class CheckedComboBoxEdit : ButtonEdit
    {
        private ToolStripDropDown popup;

        public CheckedComboBoxEdit() : base(new RepositoryItemCheckedComboBoxEdit()) { }

        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;

        public CheckedListBoxControl InternalListBox { get; private set; }

        internal override void OnButtonClick()
        {
            if (InternalListBox == null)
            {
                InternalListBox = new CheckedListBoxControl(Properties.Items) { Font = Font };
                InternalListBox.ItemCheck += (s, e) =>
                {
                    Properties.Items[e.Index].CheckState = e.NewValue;
                    Text = string.Join(", ", Properties.Items.Where(x => x.CheckState == CheckState.Checked));
                };
                popup = new ToolStripDropDown { Padding = Padding.Empty };
                popup.Items.Add(new ToolStripControlHost(InternalListBox) { Padding = Padding.Empty, AutoSize = false, Size = new Size(Width, 200) });
            }
            var named = Text.Split(',').Select(x => x.Trim()).ToList();
            for (var i = 0; i < Properties.Items.Count; i++)
                InternalListBox.SetItemCheckState(i, named.Contains(Convert.ToString(Properties.Items[i].Value)) ? CheckState.Checked : CheckState.Unchecked);
            popup.Show(this, new Point(0, Height));
        }
    }
}
