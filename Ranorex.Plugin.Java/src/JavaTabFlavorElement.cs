/*
 * Represents one tab of a Swing tabbed pane that has no Java object of its own. Every value is
 * read from the pane's Java object by calls that take the tab index. The element counts as valid
 * only while the pane is valid and the index is below its tab count. Its rectangle is the
 * pane-relative tab bounds shifted by the pane's location. "select" is its only action, no
 * attribute can be set, point searches end at the tab, and focus does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Java flavor element of one tab of a Swing tabbed pane (javax.swing.JTabbedPane).
    /// </summary>
    public class JavaTabFlavorElement : FlavorElement
    {
        /// <summary>
        /// The tabbed pane element; all queries go through its JavaObject.
        /// </summary>
        private readonly AwtFlavorElement container;
        /// <summary>
        /// Fixed at creation, so if tabs are removed or reordered this element refers to whatever
        /// tab now has this index.
        /// </summary>
        private readonly int tabIndex;

        /// <summary>
        /// The tab has no Java object of its own; everything is read from the tabbed pane by the
        /// tab index.
        /// </summary>
        internal JavaTabFlavorElement(AwtFlavorElement container, int tabIndex)
            : base("java")
        {
            this.container = container;
            this.tabIndex = tabIndex;
        }

        public override bool Valid
        {
            // The && short-circuits, so the tab count is only asked of a valid pane; e.g. with 3
            // tabs, index 3 gives false.
            get { return container.Valid && tabIndex < (int)container.JavaObject.InvokeGetProperty("getTabCount"); }
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                // Tab bounds are relative to the tabbed pane.
                var rect = (Rectangle)container.JavaObject.InvokeMethod("getBoundsAt", tabIndex)[0];
                // E.g. tab bounds (10,0,80,20) in a pane at (200,150) become (210,150,80,20).
                rect.Offset(container.ElementRectangle.Location);
                return rect;
            }
        }

        public override bool Enabled
        {
            // Enabled state is per tab, read from the pane by index.
            get { return (bool)container.JavaObject.InvokeMethod("isEnabledAt", tabIndex)[0]; }
        }

        public override bool HasFocus
        {
            get { return false; }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Visible
        {
            // Uses the pane's visibility, so a tab hidden within the tab strip still reports the
            // pane's value.
            get { return container.Visible; }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.TabPage;
            // No capabilities are reported; "tabpage" is the preferred one.
            capabilities = new string[] { };
            preferredCap = "tabpage";
        }

        public override bool EnsureVisible()
        {
            // Only the pane is made visible; the tab is not selected.
            return container.EnsureVisible();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "title")
                return container.JavaObject.InvokeMethod("getTitleAt", tabIndex)[0] as string;
            if (name == "index")
                return tabIndex;
            if (name == "selected")
                return (int)container.JavaObject.InvokeGetProperty("getSelectedIndex") == tabIndex;
            return null;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "select")
            {
                // "select" requires the call to pass no arguments.
                AssertArgumentTypes(Array.Empty<Type>(), args);
                container.JavaObject.InvokeMethod("setSelectedIndex", tabIndex);
                return null;
            }
            // Any other action name is rejected.
            throw new NotSupportedException("The operation is not supported.");
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // No attribute of a tab can be written.
            throw new NotSupportedException("The operation is not supported.");
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            // An empty lineage with no refinement makes a point search stop at the tab.
            return new LinkedList<FlavorElement>();
        }

        /// <summary>
        /// Does nothing, in line with HasFocus always being false.
        /// </summary>
        public override void Focus()
        {
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // Two tabs of one pane differ by index; tabs with the same index in different panes
            // differ by the pane's object id.
            return new object[] { "tab", container.JavaObject.ObjectId, tabIndex };
        }
    }
}
