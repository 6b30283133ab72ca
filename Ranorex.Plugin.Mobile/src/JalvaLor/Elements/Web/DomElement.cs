using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Libs.Collections;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements.Web
{
    /// <summary>
    /// Class representing a HTML DOM element in the DOM tree.
    /// </summary>
    internal sealed class DomElement : IChildElementWithId
    {
        /// <summary>
        /// The name of the HTML tag.
        /// </summary>
        internal const string TagAttribute = "TagName";

        private Dictionary<string, object> caseInsensitiveAttributes;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DomElement()
        {
            this.Children = new List<DomElement>();
            this.Parent = null;
        }

        /// <summary>
        /// Gets/Sets the parent of this element.
        /// </summary>
        public DomElement Parent { get; set; }

        /// <summary>
        /// Gets a list of children.
        /// </summary>
        public List<DomElement> Children { get; private set; }

        /// <summary>
        /// Gets/Sets the runtime ID of this element.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets/Sets the runtime ID of this element.
        /// The same as Id, just to make this clearer.
        /// </summary>
        public long RxId
        {
            get
            {
                return this.Id;
            }

            set
            {
                this.Id = value;
            }
        }

        /// <summary>
        /// Gets/Sets the type of this element.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets/Sets the left boundary of this element's rectangle.
        /// </summary>
        public double RectL { get; set; }

        /// <summary>
        /// Gets/Sets the top boundary of this element's rectangle.
        /// </summary>
        public double RectT { get; set; }

        /// <summary>
        /// Gets/Sets the right boundary of this element's rectangle.
        /// </summary>
        public double RectR { get; set; }

        /// <summary>
        /// Gets/Sets the bottom boundary of this element's rectangle.
        /// </summary>
        public double RectB { get; set; }

        /// <summary>
        /// Gets a dictionary of this element's attributes.
        /// </summary>
        public Dictionary<string, object> Attributes { get; set; }

        public Dictionary<string, object> AllAttributes
        {
            get
            {
                Dictionary<string, object> result = new CaseInsensitiveDictionary<object>(this.Attributes);
                result.Add("RxId", this.RxId);
                result.Add("RectL", this.RectL);
                result.Add("RectT", this.RectT);
                result.Add("RectR", this.RectR);
                result.Add("RectB", this.RectB);
                return result;
            }
        }

        public bool Visible { get; set; }

        public Rectangle DomRelativeRectangle
        {
            get
            {
                double xOffset = this.Parent != null ? this.Parent.RectL : 0;
                double yOffset = this.Parent != null ? this.Parent.RectT : 0;

                return new Rectangle(
                    (int)Math.Round(this.RectL - xOffset),
                    (int)Math.Round(this.RectT - yOffset),
                    (int)Math.Round(this.RectR - this.RectL),
                    (int)Math.Round(this.RectB - this.RectT));
            }
        }

        public Rectangle DomAbsoluteRectangle
        {
            get
            {
                var absRect = this.DomRelativeRectangle;
                if (this.Parent != null && this.Parent.Type.ToLowerInvariant() != "html")
                {
                    absRect.Offset(this.Parent.DomAbsoluteRectangle.Location);
                }

                return absRect;
            }
        }

        /// <summary>
        /// Adds a child to this element.
        /// </summary>
        /// <param name="child">The child element to be added.</param>
        public void AddChild(DomElement child)
        {
            child.Parent = this;
            this.Children.Add(child);
        }

        /// <summary>
        /// Searches "up" in the hierarchy to find the biggest size
        /// row/column related to this element.
        /// </summary>
        /// <returns>
        /// The biggest rectangle relative to this element based on
        /// either its size or the size of its parents.
        /// </returns>
        public Rectangle FindBiggestRectInHierarchy()
        {
            var result = this.DomRelativeRectangle;

            for (var ele = this.Parent; ele != null; ele = ele.Parent)
            {
                // We'll only take the biggest width/height so element should not be a propper rectangle.
                if (ele.DomRelativeRectangle.Width > result.Width)
                {
                    result.Width = ele.DomRelativeRectangle.Width;
                }

                if (ele.DomRelativeRectangle.Height > result.Height)
                {
                    result.Height = ele.DomRelativeRectangle.Height;
                }
            }

            return result;
        }

        public object GetAttribute(string attributeName)
        {
            if (ShouldBeIgnoredForWebElement(attributeName))
            {
                return null;
            }

            if (attributeName.Equals(TagAttribute, StringComparison.InvariantCultureIgnoreCase))
            {
                return this.Type.ToLowerInvariant();
            }

            try
            {
                object attributeVal;
                if (this.caseInsensitiveAttributes == null)
                {
                    this.caseInsensitiveAttributes = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
                    foreach (var key in this.Attributes.Keys)
                    {
                        this.caseInsensitiveAttributes.Add(key, this.Attributes[key]);
                    }
                }

                this.caseInsensitiveAttributes.TryGetValue(attributeName, out attributeVal);
                return attributeVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// determines whether the specified <see cref="DomElement"/> has the same <see cref="DomElement.TagAttribute"/> value.
        /// </summary>
        /// <param name="other"><see cref="DomElement"/> to check.</param>
        /// <returns><c>true</c> if passed <see cref="DomElement"/> is not <c>null</c>
        /// and has the same <see cref="DomElement.TagAttribute"/> value o.w. returns <c>false</c>.</returns>
        public bool SameTag(DomElement other)
        {
            if (other == null)
            {
                return false;
            }

            var myType = (string)this.Attributes[TagAttribute];
            var otherType = (string)other.Attributes[TagAttribute];

            return string.Compare(myType, otherType, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static bool ShouldBeIgnoredForWebElement(string attributeName)
        {
            return attributeName.Equals("PlatformClass", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
