// Stand-in for DevExpress WinForms (DevExpress.XtraEditors.Controls, DevExpress.XtraEditors.Mask,
// DevExpress.XtraEditors.Repository): editor buttons, check list items, masks and the editors' Properties objects.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        internal ButtonPredefines Kind { get; }
    }

    /// <summary>Editor buttons; every button added is shown by the editor that owns the collection.</summary>
    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event Action<EditorButton> Added;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (var button in buttons)
                Add(button);
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            Added?.Invoke(item);
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem(object value) : this(value, CheckState.Unchecked) { }

        public CheckedListBoxItem(object value, CheckState state)
        {
            Value = value;
            CheckState = state;
        }

        public object Value { get; }

        public CheckState CheckState { get; internal set; }

        public override string ToString() => Convert.ToString(Value);
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, RegEx }

    public class MaskProperties
    {
        public string EditMask { get; set; }

        public MaskType MaskType { get; set; }

        /// <summary>
        /// True when text can still grow into a match of a RegEx mask made of single-character atoms
        /// (classes, escapes, literals), as the login mask "[a-z]...\d..." is.
        /// </summary>
        internal bool Allows(string text)
        {
            if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask))
                return true;
            var atoms = Regex.Matches(EditMask, @"\\.|\[[^\]]*\]|.");
            if (text.Length > atoms.Count)
                return false;
            for (var i = 0; i < text.Length; i++)
            {
                if (!Regex.IsMatch(text[i].ToString(), "^" + atoms[i].Value + "$"))
                    return false;
            }
            return true;
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : ISupportInitialize
    {
        private bool readOnly;
        private char passwordChar;
        private int maxLength;
        private CharacterCasing characterCasing;

        internal event Action Changed;

        public bool ReadOnly
        {
            get => readOnly;
            set { readOnly = value; OnChanged(); }
        }

        public char PasswordChar
        {
            get => passwordChar;
            set { passwordChar = value; OnChanged(); }
        }

        /// <summary>0 means no limit.</summary>
        public int MaxLength
        {
            get => maxLength;
            set { maxLength = value; OnChanged(); }
        }

        public CharacterCasing CharacterCasing
        {
            get => characterCasing;
            set { characterCasing = value; OnChanged(); }
        }

        public MaskProperties Mask { get; } = new MaskProperties();

        protected void OnChanged() => Changed?.Invoke();

        /// <summary>
        /// Empty here, so every property set during initialization raises Changed at once, whereas
        /// DevExpress repository items hold change notifications until EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private bool isFloatValue = true;

        public bool IsFloatValue
        {
            get => isFloatValue;
            set { isFloatValue = value; OnChanged(); }
        }

        /// <summary>MinValue and MaxValue both 0 mean no limits.</summary>
        public decimal MaxValue { get; set; }

        public decimal MinValue { get; set; }

        internal decimal Fit(decimal value)
        {
            if (!IsFloatValue)
                value = decimal.Round(value);
            if (MinValue != 0 || MaxValue != 0)
                value = Math.Min(Math.Max(value, MinValue), MaxValue);
            return value;
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
    }

    public class RepositoryItemCheckEdit : ISupportInitialize
    {
        private string caption;

        internal event Action Changed;

        public string Caption
        {
            get => caption;
            set { caption = value; Changed?.Invoke(); }
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemButtonEdit
    {
        public bool AllowMultiSelect { get; set; }

        public List<CheckedListBoxItem> Items { get; } = new List<CheckedListBoxItem>();
    }
}
