/*
 * Static helpers that the WinForms views share. ShowError shows an error message box built from an
 * exception or from text. Validate runs a validator and either acts on the value or shows the
 * validator's message. The combo box helpers fill a WinForms combo box, select an item in it and
 * read its selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls.Infrastructure
{
    using ComboBox = System.Windows.Forms.ComboBox;

    /// <summary>
    /// What the MVP views share: error boxes, validation and combo box filling.
    /// </summary>
    internal static class ViewCommon
    {
        public static DialogResult ShowError(IWin32Window owner, Exception exc, MessageBoxButtons actions)
        {
            // Uses the exception's type name as the caption and its message as the text, with no
            // details.
            return ShowError(owner, exc.Message, exc.GetType().Name, null, actions);
        }

        public static DialogResult ShowError(IWin32Window owner, string msg, string caption, string details, MessageBoxButtons actions)
        {
            // Details, when given, follow the message after one blank line; null or empty details
            // leave the message as it is.
            var text = string.IsNullOrEmpty(details) ? msg : msg + Environment.NewLine + Environment.NewLine + details;
            return MessageBox.Show(owner, text, caption, actions, MessageBoxIcon.Error);
        }

        public static void Validate<T>(IValidator<T> validator, T value, IErrorProvider errorProvider, Action<T> executeIfValid)
        {
            string message;
            if (validator.Validate(value, out message))
                executeIfValid(value);
            else
                errorProvider.ShowError(message, Application.ProductName);
        }

        public static void FillComboBox<T>(ComboBox target, IEnumerable<T> items, Func<T, object> selector)
        {
            // BeginUpdate and EndUpdate keep the box from repainting while its items are replaced;
            // a null selector adds each item itself.
            target.BeginUpdate();
            target.Items.Clear();
            foreach (var item in items)
                target.Items.Add(selector != null ? selector(item) : item);
            target.EndUpdate();
        }

        public static bool TrySelectItem<T>(ComboBox target, T item)
        {
            // IndexOf returns -1 when the item is absent; the selection is then left as it was and
            // false is returned.
            var index = target.Items.IndexOf(item);
            if (index < 0)
                return false;
            target.SelectedIndex = index;
            return true;
        }

        public static T SelectedItemOrDefault<T>(ComboBox target)
        {
            return SelectedItemOrDefault(target, default(T));
        }

        public static T SelectedItemOrDefault<T>(ComboBox target, T def)
        {
            // A null selection, or one of another type, gives def.
            return target.SelectedItem is T ? (T)target.SelectedItem : def;
        }
    }
}
