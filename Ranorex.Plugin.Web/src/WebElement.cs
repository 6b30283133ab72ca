using System;
using System.Linq;
using Ranorex.Plugin;

namespace Ranorex
{
    /// <summary>
    /// Adapter for HTML or web controls.
    /// </summary>
    public class WebElement : Adapter
    {
        /// <summary>
        /// Gets the parent element of this element.
        /// </summary>
        /// <value>
        /// The parent <see cref="WebElement"/>.
        /// </value>
        public WebElement Parent
        {
            get
            {
                if (Element.Parent.HasCapability("webelement"))
                {
                    return FromElement(Element.Parent);
                }

                return null;
            }

        }

        /// <summary>
        /// Gets the owning document of this element.
        /// </summary>
        /// <value>
        /// The owner <see cref="WebDocument"/>.
        /// </value>
        public WebDocument OwnerDocument
        {
            get
            { 
                WebDocument document;
                TryFindSingle(Core.RxPath.Parse("./ancestor-or-self::dom"), out document);
                return document;
            }
        }

        /// <summary>
        /// Gets the next sibling element.
        /// </summary>
        /// <value>
        /// The next sibling element. Returns null if no next sibling exists.
        /// </value>
        public WebElement NextSibling
        {
            get
            {
                if (Element.Parent != null &&
                    Element.Parent.HasCapability("webelement") &&
                    Element.ChildIndex != -1)
                {
                    var siblings = Element.Parent.Children;
                    
                    if (siblings.Count > Element.ChildIndex + 1)
                    {
                        return FromElement(siblings[Element.ChildIndex + 1]);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the previous sibling element.
        /// </summary>
        /// <value>
        /// The previous sibling element. Returns null if no previous sibling exists.
        /// </value>
        public WebElement PreviousSibling
        {
            get
            {
                if (Element.Parent != null && Element.HasCapability("webelement"))
                {
                    var siblings = Element.Parent.Children;
                    if (Element.ChildIndex > 0)
                    {
                        return FromElement(siblings[Element.ChildIndex - 1]);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the value of the specified attribute.
        /// </summary>
        /// <value>
        /// The value of the specified attribute.
        /// </value>
        /// <param name="attributeName">Name of the attribute.</param>
        public string this[string attributeName]
        {
            get
            {
                var attributeValue = Element.GetAttributeValue(attributeName);
                
                return attributeValue == null ? null : attributeValue.ToString();
            }
            set
            {
                Element.SetAttributeValue(attributeName, value);
            }
        }

        /// <summary>
        /// Gets the id attribute of the html element.
        /// <br />
        /// The id is resolved in the following order:<br />
        /// 1. "id-generation"-attribute (se.GetOrCreateId())
        /// 2. "id"-attribute (standard)
        /// 3. "name"-attribute
        /// <br />
        /// If no valid id source is found a transient id is generated. A transient id
        /// is not persisted in the web bundle and might change on matching.
        /// </summary>
        /// <returns></returns>
        public string GetOrCreateId()
        {
            bool dynamicId;
            return WebFlavor.GetOrCreateIdForWebElement(Element, out dynamicId);
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebElement"/> class.
        /// </summary>
        /// <remarks>FOR INTERNAL USE ONLY</remarks>
        protected WebElement() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="WebElement"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public WebElement(Ranorex.Core.Element element)
            : base(element)
        {

        }

        #endregion
        #region Attributes

        /// <summary>
        /// Gets or sets the 'class' attribute.
        /// </summary>
        /// <value>
        /// The 'class' attribute.
        /// </value>
        public virtual String Class
        {
            get { return GetAttributeValue<String>("class"); }
            set { Element.SetAttributeValue("class", value); }
        }

        /// <summary>
        /// Gets or sets the 'contenteditable' attribute.
        /// </summary>
        /// <value>
        /// The 'contenteditable' attribute.
        /// </value>
        public virtual String ContentEditable
        {
            get { return GetAttributeValue<String>("contenteditable"); }
            set { Element.SetAttributeValue("contenteditable", value); }
        }

        /// <summary>
        /// Gets or sets the 'contextmenu' attribute.
        /// </summary>
        /// <value>
        /// The 'contextmenu' attribute.
        /// </value>
        public virtual String ContextMenu
        {
            get { return GetAttributeValue<String>("contextmenu"); }
            set { Element.SetAttributeValue("contextmenu", value); }
        }

        /// <summary>
        /// Gets or sets the 'draggable' attribute.
        /// </summary>
        /// <value>
        /// The 'draggable' attribute.
        /// </value>
        public virtual String Draggable
        {
            get { return GetAttributeValue<String>("draggable"); }
            set { Element.SetAttributeValue("draggable", value); }
        }

        /// <summary>
        /// Gets or sets the 'hidden' attribute.
        /// </summary>
        /// <value>
        /// The 'hidden' attribute.
        /// </value>
        public virtual String Hidden
        {
            get { return GetAttributeValue<String>("hidden"); }
            set { Element.SetAttributeValue("hidden", value); }
        }

        /// <summary>
        /// Gets or sets the 'id' attribute.
        /// </summary>
        /// <value>
        /// The 'id' attribute.
        /// </value>
        public virtual String Id
        {
            get { return GetAttributeValue<String>("id"); }
            set { Element.SetAttributeValue("id", value); }
        }

        /// <summary>
        /// Gets or sets the text inside of this element.
        /// </summary>
        /// <value>
        /// The text contained in this element.
        /// </value>
        public virtual String InnerText
        {
            get { return GetAttributeValue<String>("innertext"); }
            set { Element.SetAttributeValue("innertext", value); }
        }

        /// <summary>
        /// Gets or sets the 'safeclass' attribute.
        /// </summary>
        /// <value>
        /// The 'safeclass' attribute.
        /// </value>
        public virtual String SafeClass
        {
            get { return GetAttributeValue<String>("safeclass"); }
            set { Element.SetAttributeValue("safeclass", value); }
        }

        /// <summary>
        /// Gets the item name of this element.
        /// </summary>
        /// <value>
        /// The item name of this element.
        /// </value>
        public virtual String TagName
        {
            get { return GetAttributeValue<String>("tagname"); }
        }

        /// <summary>
        /// Gets or sets the value of this element.
        /// </summary>
        /// <value>
        /// The value of this element.
        /// </value>
        public virtual String TagValue
        {
            get { return GetAttributeValue<String>("tagvalue"); }
            set { Element.SetAttributeValue("tagvalue", value); }
        }

        #endregion
        #region Actions

        /// <summary>  Corresponds to the DOM action 'getInnerHtml'.<br /></summary>
        public virtual String GetInnerHtml()
        {
            var __ret__ = (String) Element.InvokeAction("getinnerhtml");
            return __ret__;
        }

        /// <summary>  Corresponds to the DOM action 'getStyle'.<br /></summary>
        public virtual String GetStyle(String name)
        {
            var __ret__ = (String) Element.InvokeAction("getstyle", name);
            return __ret__;
        }

        /// <summary>  Corresponds to the DOM action 'performClick'.<br /></summary>
        public virtual void PerformClick()
        {
            Element.InvokeAction("performclick");
        }

        /// <summary>  Corresponds to the DOM action 'raiseEvent'.<br /></summary>
        public virtual void RaiseEvent(String name)
        {
            Element.InvokeAction("raiseevent", name);
        }

        /// <summary>  Corresponds to the DOM action 'setStyle'.<br /></summary>
        public virtual void SetStyle(String name, String value)
        {
            Element.InvokeAction("setstyle", name, value);
        }


        #endregion

        #region Constructors

        /// <inheritdoc />
        protected override string[] RequiredCapabilities
        {
            get { return new[] { "webelement" }; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="WebElement"/>.
        /// </summary>
        /// <param name="path"></param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator WebElement(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Returns a new instance of the <see cref="WebElement"/> type,
        /// representing the first ui element found based on a given RxPath.
        /// </summary>
        /// <remarks>
        /// If the specified element
        /// cannot be found, this method will raise a <see cref="Ranorex.ElementNotFoundException"/>.
        /// </remarks>
        public static WebElement FromPath(string path)
        {
            return new WebElement(Core.Element.FromPath(path));
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Core.Element"/> to <see cref="WebElement"/>.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator WebElement(Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Returns a new instance of the <see cref="WebElement"/> type,
        /// representing the given Element.
        /// </summary>
        public static WebElement FromElement(Core.Element element)
        {
            return new WebElement(element);
        }

        #endregion
    }

}
