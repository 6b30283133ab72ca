/*
 * On drop-down, shows a ToolStripDropDown that hosts a CheckedListBox just below the box.
 * SyncItems copies the combo's Items into that list, keeping checks by item text, before each
 * drop-down and each SetSelectedItems call. Each check change is forwarded through ItemCheck and
 * then rebuilds Text from the checked items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using ComboBox = System.Windows.Forms.ComboBox;

    /// <summary>
    /// A combo box whose drop-down is a checked list of its items; the text shows the checked ones,
    /// joined by <see cref="ValueSeparator"/>.
    /// </summary>
    public class CheckedComboBox : ComboBox
    {
        private readonly CheckedListBox list = new CheckedListBox { BorderStyle = BorderStyle.None };
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown { Padding = Padding.Empty };

        public CheckedComboBox()
        {
            dropDown.Items.Add(new ToolStripControlHost(list) { Padding = Padding.Empty, AutoSize = false });
            list.ItemCheck += (s, e) =>
            {
                ItemCheck?.Invoke(this, e);
                // ItemCheck is raised before the check state changes, so the text update is queued
                // with BeginInvoke and reads the new state.
                BeginInvoke((MethodInvoker)UpdateText);
            };
        }

        public event ItemCheckEventHandler ItemCheck;

        public bool CheckOnClick
        {
            get { return list.CheckOnClick; }
            set { list.CheckOnClick = value; }
        }

        public string ValueSeparator { get; set; } = ", ";

        public List<string> GetSelectedActions()
        {
            return list.CheckedItems.Cast<object>().Select(i => i.ToString()).ToList();
        }

        public void SetSelectedItems(IList<string> selectedItems)
        {
            SyncItems();
            for (var i = 0; i < list.Items.Count; i++)
            {
                // Items are matched by their text, and a null selectedItems unchecks every item.
                list.SetItemChecked(i, selectedItems != null && selectedItems.Contains(list.Items[i].ToString()));
            }
            UpdateText();
        }

        protected override void OnDropDown(System.EventArgs e)
        {
            base.OnDropDown(e);
            SyncItems();
            var host = (ToolStripControlHost)dropDown.Items[0];
            // The width follows the combo, and the height fits one more item than the count,
            // capped at 300 px: an item height of 15 with 10 items gives 165, and with 25 items
            // gives 300.
            host.Size = list.Size = new System.Drawing.Size(Width, System.Math.Min(300, list.ItemHeight * (list.Items.Count + 1)));
            dropDown.Show(this, 0, Height);
        }

        private void SyncItems()
        {
            // Only the counts are compared, so the list is rebuilt only when the combo's item
            // count differs from the checked list's.
            if (list.Items.Count == Items.Count)
                return;
            var checkedItems = GetSelectedActions();
            list.Items.Clear();
            foreach (var item in Items)
            {
                list.Items.Add(item, checkedItems.Contains(item.ToString()));
            }
        }

        private void UpdateText()
        {
            Text = string.Join(ValueSeparator, GetSelectedActions());
        }
    }
}
