/*
 * Makes a new ToolStripMenuItem that mirrors an existing one. It first copies the original's
 * registered event handlers through reflection, then copies a fixed set of appearance, layout and
 * behaviour properties one by one, and returns the clone without adding it to any menu.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace Ranorex.Controls
{
	internal static class ToolStripMenuItemCloneHelper
	{
        internal static ToolStripMenuItem Clone(ToolStripMenuItem orig)
        {

            var clone = new ToolStripMenuItem();
            // The Events list is protected on Component, so its getter is looked up with
            // non-public instance binding and invoked on both items; AddHandlers then appends
            // every handler in the original's list to the clone's, so clicking the clone runs the
            // same handlers.
            var eventsProp = orig.GetType().GetMethod("get_Events", BindingFlags.Instance | BindingFlags.NonPublic);
            var theseEvents = (EventHandlerList)eventsProp.Invoke(orig, null);
            var cloneEvents = (EventHandlerList)eventsProp.Invoke(clone, null);
            cloneEvents.AddHandlers(theseEvents);

            clone.AccessibleName = orig.AccessibleName;
            clone.AccessibleRole = orig.AccessibleRole;
            clone.Alignment = orig.Alignment;
            clone.AllowDrop = orig.AllowDrop;
            clone.Anchor = orig.Anchor;
            clone.AutoSize = orig.AutoSize;
            clone.AutoToolTip = orig.AutoToolTip;
            clone.BackColor = orig.BackColor;
            clone.BackgroundImage = orig.BackgroundImage;
            clone.BackgroundImageLayout = orig.BackgroundImageLayout;
            clone.Checked = orig.Checked;
            clone.CheckOnClick = orig.CheckOnClick;
            clone.CheckState = orig.CheckState;
            clone.DisplayStyle = orig.DisplayStyle;
            clone.Dock = orig.Dock;
            clone.DoubleClickEnabled = orig.DoubleClickEnabled;
            clone.Enabled = orig.Enabled;
            clone.Font = orig.Font;
            clone.ForeColor = orig.ForeColor;
            clone.Image = orig.Image;
            clone.ImageAlign = orig.ImageAlign;
            clone.ImageScaling = orig.ImageScaling;
            clone.ImageTransparentColor = orig.ImageTransparentColor;
            clone.Margin = orig.Margin;
            clone.MergeAction = orig.MergeAction;
            clone.MergeIndex = orig.MergeIndex;
            clone.Name = orig.Name;
            clone.Overflow = orig.Overflow;
            clone.Padding = orig.Padding;
            clone.RightToLeft = orig.RightToLeft;
            clone.ShortcutKeys = orig.ShortcutKeys;
            clone.ShowShortcutKeys = orig.ShowShortcutKeys;
            clone.Tag = orig.Tag;
            clone.Text = orig.Text;
            clone.TextAlign = orig.TextAlign;
            clone.TextDirection = orig.TextDirection;
            clone.TextImageRelation = orig.TextImageRelation;
            clone.ToolTipText = orig.ToolTipText;
            clone.Available = orig.Available;
            // Size is copied only when AutoSize is off, because an auto-sized item computes its
            // own size.
            if (!orig.AutoSize) clone.Size = orig.Size;

            return clone;
        }
	}
}
