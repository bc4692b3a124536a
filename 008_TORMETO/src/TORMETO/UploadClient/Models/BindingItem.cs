/*
 * Immutable pairing of a display text with a typed value, for binding lists; the static
 * BindingItem.Create lets the compiler infer T.
 */
using System;

namespace TORMETO.UploadClient.Models
{
    [System.Diagnostics.DebuggerDisplay("Text = {Text}, Value = {Value}")]
    class BindingItem<T>
    {
        public BindingItem(string text, T value)
        {
            this.Text = text;
            this.Value = value;
        }

        public string Text { get; }

        public T Value { get; }
    }

    static class BindingItem
    {
        public static BindingItem<T> Create<T>(string text, T value) => new BindingItem<T>(text, value);
    }
}
