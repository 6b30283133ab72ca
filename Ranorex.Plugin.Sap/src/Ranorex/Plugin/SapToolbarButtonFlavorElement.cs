using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    using Interop = global::Interop.SAPFEWSELib;

    /// <summary>
    /// Represents a SAP toolbar button flavor element.
    /// </summary>
    public class SapToolbarButtonFlavorElement : FlavorElement
    {
        private readonly Interop.GuiToolbarControl toolbar;
        private readonly int index;
        private readonly Rectangle calcClientRect;

        internal SapToolbarButtonFlavorElement(Interop.GuiToolbarControl toolbar, int index, Rectangle calcClientRect)
            : base("sap")
        {
            this.toolbar = toolbar;
            this.index = index;
            this.calcClientRect = calcClientRect;
        }

        /// <summary>
        /// Gets the element rectangle in screen coordinates.
        /// </summary>
        /// <value>The element rectangle.</value>
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {                                        
                    Rectangle clientScreen = calcClientRect;
                    Interop.GuiVComponent toolbarComp = toolbar as Interop.GuiVComponent;
                    clientScreen.Offset(toolbarComp.ScreenLeft, toolbarComp.ScreenTop);
                    return clientScreen;
                }
                catch (Exception)
                {
                    return Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a flag whether the element still exists.
        /// </summary>
        /// <value><c>true</c> if it still exists; otherwise, <c>false</c>.</value>
        public override bool Valid { get { return true; } }

        /// <summary>
        /// Gets a value indicating whether the element rectangle describes the size of the
        /// client area of the element. In this case, window decorations such as borders may be
        /// outside of the element rectangle.
        /// </summary>
        /// <value>
        /// <c>true</c> if this element rectangle represents the client area; otherwise, <c>false</c>.
        /// </value>
        public override bool IsClientRectangle { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether the element is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if the element is visible; otherwise, <c>false</c>.
        /// </value>
        public override bool Visible { get { return true; } }

        /// <summary>
        /// Gets a value indicating whether the element has the keyboard focus.
        /// </summary>
        /// <value>
        /// <c>true</c> if the element has the keyboard focus; otherwise, <c>false</c>.
        /// </value>
        public override bool HasFocus { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether element is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if element is enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool Enabled
        {
            get
            {
                try
                {
                    return toolbar.GetButtonEnabled(index) != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the role, preferred capability, and capabilities for the element.
        /// </summary>
        /// <param name="parent">The parent recorded item.</param>
        /// <param name="role">Describes the role of the element.</param>
        /// <param name="capabilities">The capabilities for the element.</param>
        /// <param name="preferredCap">The preferred capability.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // Determine the role of the element.
            bool isSeparator = toolbar.GetButtonType(index) == "Separator";
            role = isSeparator ? Role.Separator : Role.Button;
            preferredCap = isSeparator ? "separator" : "button";
            capabilities = new string[] { "sapitem" };
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <returns>The attribute value.</returns>
        public override object GetAttributeValue(Element element, string name)
        {

            if (name == "text")
            {
                string s = toolbar.GetButtonText(index);
                if (string.IsNullOrEmpty(s))
                {
                    s = toolbar.GetButtonId(index);
                }
                return s;
            }
            if (name == "pressed")
            {
                return false;
            }
            if (name == "state")
            {
                if (toolbar.GetButtonChecked(index) == 0)
                {
                    return "Unchecked";
                }
                return "Checked";
            }
            if (name == "icon")
            {
                return EmptyToNull(toolbar.GetButtonIcon(index));
            }
            if (name == "tooltip")
            {
                return EmptyToNull(toolbar.GetButtonTooltip(index));
            }
            if (name == "type")
            {
                return toolbar.GetButtonType(index);
            }
            if (name == "itemid")
            {
                return SafeTrim(toolbar.GetButtonId(index));
            }
            return null;
        }

        /// <summary>
        /// Sets the attribute value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The attribute value.</param>
        public override void SetAttributeValue(Element element, string name, object value)
        {
        }

        /// <summary>
        /// Ensures the element is visible.
        /// </summary>
        /// <returns><c>true</c> on success; otherwise, <c>false</c>.</returns>
        public override bool EnsureVisible()
        {
            return true;
        }

        /// <summary>
        /// Focuses the element.
        /// </summary>
        public override void Focus()
        {
        }

        /// <summary>
        /// Gets the child lineage from a point.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;
            return null;
        }

        /// <summary>
        /// Invokes the specified action on the element.
        /// </summary>
        /// <returns>Action return value.</returns>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "press")
            {
                this.toolbar.PressButton(toolbar.GetButtonId(index));
            }
            return null;
        }

        /// <summary>
        /// Gets the runtime token values.
        /// </summary>
        /// <returns>An array of token values.</returns>
        protected override object[] GetRuntimeTokenValues()
        {
            // RxPath formatter will find and set the values of given properties for the instance.

            // For each capability there must be exactly one capability preferred flavor element
            // constructor so the that RxPath formatter can find instantiate a new element with
            // the runtime token values.
            return new object[] { "saptbbutton", index };
        }

        string EmptyToNull(string v)
        {
            if (string.IsNullOrEmpty(v))
            {
                return null;
            }
            return v;
        }

        string SafeTrim(string v)
        {
            if (v == null)
            {
                return null;
            }
            return v.Trim();
        }
    }
}
