using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Java flavor element display a tab page.
    /// </summary>
    public class JavaOraTabFlavorElement : FlavorElement
    {
        private readonly AwtFlavorElement container;
        private readonly JavaObjectWrapper itemObject;
        private readonly int tabIndex;
        private readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The tab has its own Java object, used for bounds, state and title. The container
        /// supplies the screen offset and validity, and its object id forms the runtime token.
        /// </summary>
        internal JavaOraTabFlavorElement(AwtFlavorElement container, JavaObjectWrapper itemObject, int tabIndex)
            : base("java")
        {
            this.container = container;
            this.tabIndex = tabIndex;
            this.itemObject = itemObject;
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public override bool Valid
        {
            get
            {
                return container.Valid;
            }
        }

        /// <summary>
        /// Gets the element rectangle.
        /// </summary>
        /// <value>The element rectangle.</value>
        public override Rectangle ElementRectangle
        {
            get
            {
                // Tab bounds are relative to the container and are shifted into screen coordinates
                // by the container's location.
                var rect = (Rectangle)itemObject.InvokeGetProperty("getBounds");
                rect.Offset(container.ElementRectangle.Location);
                return rect;
            }
        }

        /// <summary>
        /// Determines whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public override bool Enabled
        {
            get 
            {
                try
                {
                    return (bool)itemObject.InvokeGetProperty("isEnabled");
                }
                catch (Exception ex)
                {
                    // A failure here is logged, and the tab is reported as disabled.
                    logger.Warn(() => $"Could not get enabled property from proxy object. {ex}");
                    return false;
                }
            }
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
            get
            {
                try
                {
                    return (bool)itemObject.InvokeGetProperty("isVisible");
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the capabilities and role of a flavor element.
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="role">The role of this element.</param>
        /// <param name="capabilities">The capabilities of this element.</param>
        /// <param name="preferredCap">The preferred capability.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.TabPage;
            capabilities = new string[] { };
            preferredCap = "tabpage";
        }

        /// <summary>
        /// Make component visible
        /// </summary>
        /// <returns></returns>
        public override bool EnsureVisible()
        {
            return false;
        }

        /// <summary>
        /// Determines an attribute value for a flavor element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">Name of the attribute.</param>
        /// <returns></returns>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "title")
                return (itemObject.InvokeGetProperty("getLabel") as string);
            if (name == "index")
                return tabIndex;
            if (name == "selected")
                return (bool)(itemObject.InvokeGetProperty("isSelected"));
            return null;
        }

        /// <summary>
        /// Invokes an action of a flavor element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">Name of the action.</param>
        /// <param name="args">Arguments for the action.</param>
        /// <returns></returns>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "select")
            {
                AssertArgumentTypes(Array.Empty<Type>(), args);
                // Selection is set on the tab object itself, passing true; the container is not
                // called.
                itemObject.InvokeMethod("setSelected", new object[] { true });
                return null;
            }
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Sets an attribute value of a flavor element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">Name of the attribute.</param>
        /// <param name="value">New value of the attribute.</param>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Determines the child item located at a particular screen coordinate.
        /// </summary>
        /// <param name="screenLocation">The screen location.</param>
        /// <param name="refineMode">The refine mode.</param>
        /// <returns></returns>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = new FindRefineMode();
            return new LinkedList<FlavorElement>();
        }

        public override void Focus()
        {
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The container id plus the tab index identifies the tab, so reordering the tabs
            // changes which tab a token matches.
            return new object[] { "oratab", this.container.JavaObject.ObjectId, tabIndex };
        }
    }
}
