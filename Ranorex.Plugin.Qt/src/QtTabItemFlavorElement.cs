/*
 * Represents one tab of a Qt tab widget, identified by the widget element and the tab's index.
 * Every read queries the widget's per-item properties, so the element holds no tab state of its
 * own. Geometry and enabled state fall back to an empty rectangle and to enabled on failure, while
 * validity and visibility simply mirror the widget. Only the TabPage role gets attributes (title,
 * selected, index) and the select action, which works by setting the widget's currentIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection.Metadata.Ecma335;
using System.Text.Json.Nodes;
using Ranorex.Core;

using _Role_ = Ranorex.Core.Role;

namespace Ranorex.Plugin
{
    public class QtTabItemFlavorElement : FlavorElement
    {
        private readonly QtWidgetFlavorElement parent;
        /// <summary>
        /// The tab position passed to every per-item query and compared against currentIndex.
        /// </summary>
        private readonly int index;

        internal QtTabItemFlavorElement(QtWidgetFlavorElement tabs, int index) : base("qt")
        {
            this.parent = tabs;
            this.index = index;
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                Rectangle rect;

                try
                {
                    // #tabrect is offset by the tab widget's screen location. Example: tab
                    // (10,0,80,24) in a widget at (300,200) gives (310,200,80,24). Any failure
                    // yields Rectangle.Empty.
                    rect = this.parent.GetWidgetItemProp<Rectangle>("#tabrect", 0, this.index);
                    var parent = this.parent.ElementRectangle;
                    rect.Offset(parent.Location);
                }
                catch (Exception ex)
                {
                    rect = Rectangle.Empty;
                }

                return rect;
            }
        }
          

        public override bool IsClientRectangle => false;
        public override bool Enabled
        {
            get
            {
                // Falls back to enabled if the tab query throws.
                try   { return parent.GetWidgetItemProp<bool>("#tabenabled", 0, this.index); }
                catch { return true; }
            }
        }
        public override bool HasFocus => false;

        public override bool Valid
        {
            get
            {
                try
                {
                    // Validity and visibility follow the tab widget rather than the tab itself,
                    // and exceptions read as false.
                    return this.parent.Valid;
                }
                catch
                {
                    return false;
                }
            }
        }

        public override bool Visible
        {
            get
            {
                try
                {
                    return this.parent.Visible;
                }
                catch
                {
                    return false;
                }
            }
        }

        public override void GetElementCapabilities(Element parent, out _Role_ role, out string[] capabilities,
                                                    out string preferredCap)
        {
            role = _Role_.TabPage;
            capabilities = new string[0];
            preferredCap = null;
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
                                                   out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
        }

        public override object? GetAttributeValue(Element element, string name)

        {
            // Attributes are answered only for the TabPage role; any other role or name gives
            // null.
            if (element.Role == _Role_.TabPage)
            {
                // title reads #tabtext for this tab; selected is true when the widget's
                // currentIndex equals this index.
                if (name == "title")
                    return parent.GetWidgetItemProp<string>("#tabtext", 0, this.index);

                else if (name == "selected")
                    return parent.GetProp<int>("currentIndex") == this.index;

                else if (name == "index")
                    return this.index;
            }

            return null;
        }

        public override object? InvokeAction(Element element, string name, object[]? args)
        {
            if (element.Role == _Role_.TabPage)
            {
                if (name == "select")
                {
                    // Selecting writes currentIndex on the tab widget; any other action or role
                    // throws NotSupportedException.
                    parent.SetProp("currentIndex", this.index);
                    return null;
                }
            }


            throw new NotSupportedException("The operation is not supported.");
        }

        public override void SetAttributeValue(Element element, string name, object? value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        public override bool EnsureVisible()
        {
            // Reports success without scrolling or activating anything.
            return true;
        }

        public override void Focus()
        {
        }

        public override LinkedList<FlavorElement>? GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            // Tabs expose no children for hit-testing, so null is returned with refine mode None.
            return null;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The token is the qttab tag, the tab widget's ElemId and the tab index.
            return ["qttab", this.parent.ElemId, this.index];
        }
    }
}
