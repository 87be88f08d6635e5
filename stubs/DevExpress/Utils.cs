// Stand-in for DevExpress WinForms (DevExpress.Utils, DevExpress.Utils.Behaviors, DevExpress.Utils.Extensions):
// only the members CryptoPortal's forms use, written from their call sites.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True }

    public enum HorzAlignment { Center }

    /// <summary>Colours and text options of a form or of a tab header; Changed tells the owner to apply them.</summary>
    public class AppearanceObject
    {
        private Color backColor;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
        }

        internal event Action Changed;

        public Color BackColor
        {
            get => backColor;
            set { backColor = value; OnChanged(); }
        }

        public AppearanceOptions Options { get; }

        public TextOptions TextOptions { get; } = new TextOptions();

        internal void OnChanged() => Changed?.Invoke();
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject owner;
        private bool useBackColor;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseBackColor
        {
            get => useBackColor;
            set { useBackColor = value; owner.OnChanged(); }
        }

        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }
}

namespace DevExpress.Utils.Behaviors
{
    /// <summary>Holds behaviours attached to controls; the forms attach none.</summary>
    public class BehaviorManager : Component, ISupportInitialize
    {
        public BehaviorManager(IContainer container)
        {
            container.Add(this);
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}
