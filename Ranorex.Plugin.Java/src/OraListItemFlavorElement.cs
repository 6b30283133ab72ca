using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Java flavor element display a list item.
    /// </summary>
    public class OraListItemFlavorElement : FlavorElement
    {
        private readonly AwtFlavorElement container;
        private readonly JavaObjectWrapper listObject;
        private readonly int itemIndex;

        /// <summary>
        /// The item is identified only by its index in the container's list object. No per-item
        /// Java object is held, so the index refers to whatever row sits at that position when a
        /// property is read.
        /// </summary>
        internal OraListItemFlavorElement(AwtFlavorElement container, int itemIndex)
            : base("java")
        {
            this.container = container;
            listObject = container.JavaObject;
            this.itemIndex = itemIndex;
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
                var rowHeight = (int)listObject.InvokeGetProperty("getRowHeight");
                // An item counts as visible from firstVisibleIndex through firstVisibleIndex +
                // visibleRows inclusive, which is one row more than visibleRows. Visible uses the
                // same test, so both must change together.
                var visibleRows = (int)listObject.InvokeGetProperty("_getRows");
                var firstVisibleIndex = (int)listObject.InvokeGetProperty("getFirstVisibleIndex");

                // test, if listitem is visible
                if (itemIndex < firstVisibleIndex || itemIndex > (firstVisibleIndex + visibleRows))
                {
                    // An item that is scrolled out of view reports an empty rectangle instead of a
                    // position outside the list.
                    return Rectangle.Empty;
                }

                // The content rectangle gives the origin and width of the rows; the element's
                // location is not added here. The y position advances by one row height per row
                // below the first visible one. For example, with a row height of 16, first visible
                // index 3 and item 5, the offset is 32.
                var props = (listObject.InvokeGetProperty("getContent") as JavaObjectWrapper)
                    .InvokeGetSpecialProperty("rect", Array.Empty<object>());
                // Order of the special property values: x, y, width, height.
                var rows = new Rectangle((int)props[0], (int)props[1], (int)props[2], (int)props[3]);
                var w = rows.Width;
                var rect = new Rectangle();
                rect.Offset(rows.Location);
                rect.Width = w;
                rect.Height = rowHeight;
                rect.Offset(0, (itemIndex - firstVisibleIndex)*rowHeight);
                return rect;
            }
        }

        /// <summary>
        /// Determines whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public override bool Enabled
        {
            get { return true; }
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
                    // A row height is read here but not used in the test.
                    var rowHeight = (int)listObject.InvokeGetProperty("getRowHeight");
                    var visibleRows = (int)listObject.InvokeGetProperty("_getRows");
                    var firstVisibleIndex = (int)listObject.InvokeGetProperty("getFirstVisibleIndex");

                    // test, if listitem is visible
                    return !(itemIndex < firstVisibleIndex || itemIndex > (firstVisibleIndex + visibleRows));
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
            role = Role.ListItem;
            capabilities = new string[] { };
            preferredCap = "listitem";
        }

        /// <summary>
        /// Make component visible
        /// </summary>
        /// <returns></returns>
        public override bool EnsureVisible()
        {
            // Scrolls the list so the row is shown, and reports success without checking the
            // result.
            listObject.InvokeMethod("makeVisible", new object[] { itemIndex });
            return true;
        }

        /// <summary>
        /// Determines an attribute value for a flavor element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">Name of the attribute.</param>
        /// <returns></returns>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                var result = listObject.InvokeMethod("getItem", new object[] { itemIndex });
                // Returns null if the item value is not a string.
                return (result[0] as string);
            }
            if (name == "index")
                return itemIndex;
            if(name == "selected")
                return (bool)(listObject.InvokeMethod("isIndexSelected", new object[] { itemIndex })[0]);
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
                // The select action takes no arguments; any argument fails this check.
                AssertArgumentTypes(Array.Empty<Type>(), args);
                // Selects by index through the list object, so it acts on whatever row is at that
                // index at call time.
                listObject.InvokeMethod("select", new object[] { itemIndex });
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
            return new object[] { "oralistitem", this.listObject.ObjectId, itemIndex };
        }
    }
}
