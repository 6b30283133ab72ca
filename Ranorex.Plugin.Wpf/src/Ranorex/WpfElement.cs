using Ranorex.Core;
using System;
using System.Linq;

namespace Ranorex
{
    /// <summary>
    /// Represents the WPFElement.
    /// </summary>
    public class WpfElement : Adapter
    {
        /// <summary>Creates a default object.</summary>
        protected WpfElement()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfElement"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public WpfElement(Element element)
            : base(element)
        {
        }

        /// <summary>
        /// Gets the AutomationId.
        /// </summary>
        public virtual string AutomationId
        {
            get { return GetAttributeValue<string>("automationid"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_AcceleratorKey.
        /// </summary>
        public virtual string AutomationProperties_AcceleratorKey
        {
            get { return GetAttributeValue<string>("automationproperties_acceleratorkey"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_AccessKey.
        /// </summary>
        public virtual string AutomationProperties_AccessKey
        {
            get { return GetAttributeValue<string>("automationproperties_accesskey"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_HelpText.
        /// </summary>
        public virtual string AutomationProperties_HelpText
        {
            get { return GetAttributeValue<string>("automationproperties_helptext"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_IsColumnHeader.
        /// </summary>
        public virtual bool AutomationProperties_IsColumnHeader
        {
            get { return GetAttributeValue<bool>("automationproperties_iscolumnheader"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_IsRequiredForForm.
        /// </summary>
        public virtual bool AutomationProperties_IsRequiredForForm
        {
            get { return GetAttributeValue<bool>("automationproperties_isrequiredforform"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_IsRowHeader.
        /// </summary>
        public virtual bool AutomationProperties_IsRowHeader
        {
            get { return GetAttributeValue<bool>("automationproperties_isrowheader"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_ItemStatus.
        /// </summary>
        public virtual string AutomationProperties_ItemStatus
        {
            get { return GetAttributeValue<string>("automationproperties_itemstatus"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_ItemType.
        /// </summary>
        public virtual string AutomationProperties_ItemType
        {
            get { return GetAttributeValue<string>("automationproperties_itemtype"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_LabeledBy.
        /// </summary>
        public virtual object AutomationProperties_LabeledBy
        {
            get { return GetAttributeValue<object>("automationproperties_labeledby"); }
        }

        /// <summary>
        /// Gets the AutomationProperties_Name.
        /// </summary>
        public virtual string AutomationProperties_Name
        {
            get { return GetAttributeValue<string>("automationproperties_name"); }
        }

        /// <summary>
        /// Gets the BaseType.
        /// </summary>
        public virtual string BaseType
        {
            get { return GetAttributeValue<string>("basetype"); }
        }

        /// <summary>
        /// Gets the FullType.
        /// </summary>
        public virtual string FullType
        {
            get { return GetAttributeValue<string>("fulltype"); }
        }

        /// <summary>
        /// Gets the Wpf name.
        /// </summary>
        public virtual string Name
        {
            get { return GetAttributeValue<string>("name"); }
        }

        /// <summary>
        /// Gets the Type.
        /// </summary>
        public virtual string Type
        {
            get { return GetAttributeValue<string>("type"); }
        }

        /// <summary>
        /// Gets the list of capabilities the element needs to have to recognize this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
            get { return new string[] {
				"wpfelement"}; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="WpfElement"/>.
        /// </summary>
        /// <param name="path">The ranorex path of the element.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator WpfElement (string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an adapter for the element identified by the given ranorex path.
        /// </summary>
        /// <param name="path">The ranorex path of the element.</param>
        /// <returns>
        /// An adapter for the corresponding element.
        /// </returns>
        public static WpfElement FromPath(string path)
        {
        	return new WpfElement(Element.FromPath(path));
        }
        /// <summary>
        /// Performs an implicit conversion from <see cref="Element"/> to <see cref="WpfElement"/>.
        /// </summary>
        /// <param name="element">The <see cref="Element"/> on which to base the conversion.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator WpfElement (Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an adapter for the given Element instance. It does not identify the element, 
        /// but forwards all calls to it (as opposed to <see cref="FromPath"/>).
        /// </summary>
        /// <param name="element">The element instance to be wrapped by the adapter.</param>
        /// <returns>
        /// An adapter for the corresponding element.
        /// </returns>
        public static WpfElement FromElement(Element element)
        {
            return new WpfElement(element);
        }
    }
}
