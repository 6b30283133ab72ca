using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for ORACLE elements which are only drawn on a form and not being actual components
	/// </summary>
    public class OraDrawnFlavorElement : FlavorElement
    {
        /// <summary>
        /// Caption text built once from the drawn text lines; an empty result is rebuilt on the
        /// next read, since only a non-empty value counts as cached.
        /// </summary>
        protected string cachedText;
        private readonly AwtFlavorElement container;
        private readonly JavaObjectWrapper itemObject;

        /// <summary>
        /// The item has no component of its own, so liveness, enablement, focus and visibility all
        /// come from the container, and its position is taken relative to it.
        /// </summary>
        internal OraDrawnFlavorElement( AwtFlavorElement container, JavaObjectWrapper itemObject)
            : base("java")
        {
            this.container = container;
            this.itemObject = itemObject;
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public override bool Valid
        {
            // Any failure reaching the container reports the item as invalid rather than throwing
            // to the caller.
            get
            {
                try
                {
                    return container.Valid;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override Rectangle ElementRectangle
        {
            get 
            {
                // Draw positions and size are relative to the container. For example, a draw
                // position of (10, 5) in a container at (200, 100) gives a screen location of
                // (210, 105).
                var x = (int)itemObject.InvokeGetField("mXDrawPos");
                var y = (int)itemObject.InvokeGetField("mYDrawPos");
                var width = (int)itemObject.InvokeGetProperty("getWidth");
                var height = (int)itemObject.InvokeGetProperty("getHeight");

                var rect = new Rectangle(x, y, width, height);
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
                    return container.Enabled;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool HasFocus
        {
            get 
            {
                try
                {
                    return container.HasFocus;
                }
                catch (Exception)
                {
                    return false;
                }
            }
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
                    return container.Visible;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        internal AwtFlavorElement Container
        {
            get { return container; }
        }

        internal JavaObjectWrapper ItemObject
        {
            get { return itemObject; }
        }

        /// <summary>
        /// Children are wrapped, then added only if they lie fully inside this item's rectangle.
        /// Prompt items become label elements and do not take a child index; every other child
        /// takes the next index in order.
        /// </summary>
        public void AddAwtChildComponents(GlueRuleExecutionState state)
        {
            // Read once before the loop because each read makes four calls into the Java side.
            Rectangle containingRectangle = ElementRectangle;

            var children = GetChildren();
            int childIndex = 0;
            foreach (JavaObjectWrapper child in children)
            {
                // Null entries are skipped without using up a child index.
                if (child == null)
                    continue;

                FlavorElement childElement;
                // Oracle specific handling - Text fields are comprised of 2 objects: an AW OptimisticTextLine,
                // which is a drawn item which cannot be accessed by Java reflection, and a corresponding 
                // oracle.forms.handler.PromptItem, which has a reference to the draw item and contains its
                // label String. Ranorex associates the label with the actual control and only records a Ranorex text
                // field so it seems like the test reads and writes to a text field of this form. Not an actual label.
                if (child.GetClassName() == "oracle.forms.handler.PromptItem")
                {
                    childElement = new OraTextFieldLabelFlavorElement(this.Container, child);
                } else
                {
                    // The index only counts non-prompt children, so indices stay stable when
                    // labels are mixed in.
                    childElement = new AwtFlavorElement(child, this.Container, this.Container.RootContainerFlavorElement, childIndex++);
                }

                // only add children which are completely inside the rectangle of the parent
                if((containingRectangle.Left <= childElement.ElementRectangle.Left) &&
                   (containingRectangle.Right >= childElement.ElementRectangle.Right) &&
                   (containingRectangle.Top <= childElement.ElementRectangle.Top) &&
                   (containingRectangle.Bottom >= childElement.ElementRectangle.Bottom))
                {
                    state.AddElement(childElement);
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
        public override void GetElementCapabilities(Ranorex.Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // A drawn item is exposed only as text; it offers no capabilities, actions or settable
            // attributes.
            role = Role.Text;
            capabilities = new string[0];
            preferredCap = role.Name;
        }

        /// <summary>
        /// Make component visible.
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
            if (name == "caption")
            {
                // Lines are joined with a line break after each paragraph line, and the strings
                // inside one line are concatenated without separators. Trim removes the final
                // break and any outer whitespace.
                if (string.IsNullOrEmpty(cachedText))
                {
                    var capt = new StringBuilder();
                    var paragraphLines = (JavaObjectWrapper)itemObject.InvokeGetField("mTextLines");
                    if (paragraphLines != null)
                    {
                        foreach (var paragraphLine in paragraphLines.GetArrayItems<JavaObjectWrapper>())
                        {
                            var strings = (JavaObjectWrapper)paragraphLine.InvokeGetField("strings");
                            if (strings != null)
                            {
                                foreach (var s in strings.GetArrayItems<JavaObjectWrapper>())
                                {
                                    // A null string from a segment appends nothing.
                                    var str = s.InvokeGetField("textString") as string;
                                    capt.Append(str);
                                }
                            }
                            capt.AppendLine();
                        }
                    }
                    cachedText = capt.ToString().Trim();
                }

                return cachedText;
            }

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
            return new object[] { "oradrawnitem", this.itemObject.ObjectId };
        }

        /// <summary>
        /// Returns the text field label items held in the prompt list of the container's painter
        /// </summary>
        /// <returns>List of child items</returns>
        private JavaObjectWrapper[] GetTextFieldLabelItems()
        {
            try
            {
                var painter = (JavaObjectWrapper)Container.JavaObject.InvokeGetProperty("getPainter");
                if (painter != null)
                {
                    var promptListItem = (JavaObjectWrapper)painter.GetProperty("mPromptListItem");
                    if (promptListItem != null)
                    {
                        var promptVector = (JavaObjectWrapper)promptListItem.InvokeGetField("mPrompts");
                        if (promptVector != null)
                        {
                            // The backing array of a vector can be longer than its element count,
                            // so trailing slots may be null; AddAwtChildComponents skips those.
                            var vectorArray = (JavaObjectWrapper)promptVector.GetProperty("elementData");
                            if (vectorArray != null)
                            {
                                var textFieldLabelItems = vectorArray.GetArrayItems<JavaObjectWrapper>();
                                if (textFieldLabelItems.Length > 0)
                                {
                                    return textFieldLabelItems;
                                }
                            }
                        }
                    }
                }

                return Array.Empty<JavaObjectWrapper>();
            }
            catch (Exception)
            {
                return Array.Empty<JavaObjectWrapper>();
            }
        }

        /// <summary>
        /// The item's own children are used first, and the container's children only when the item
        /// has none. The prompt labels are always appended after either list.
        /// </summary>
        private List<JavaObjectWrapper> GetChildren()
        {
            // This list is extended in place with AddRange, so it must be a list the caller is
            // free to change.
            var children = ItemObject.InvokeGetChildren();
            if (children.Count == 0)
            {
                children = Container.JavaObject.InvokeGetChildren();
            }

            var textFieldLabels = GetTextFieldLabelItems();

            children.AddRange(textFieldLabels);

            return children;
        }
    }
}
