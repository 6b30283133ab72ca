using Ranorex.Core;
using System;
using System.Linq;

namespace Ranorex
{
    /// <summary>
    /// Represents the WPFGroupElement.
    /// </summary>
    public class WpfGroupElement : Adapter
    {
        /// <summary>Creates a default object.</summary>
        protected WpfGroupElement()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfGroupElement"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public WpfGroupElement(Element element)
            : base(element)
        {
        }

        /// <summary>
        /// Gets the RanorexGroupLeaderId.
        /// </summary>
        public virtual Guid RanorexGroupLeaderId
        {
            get { return GetAttributeValue<Guid>("ranorexgroupleaderid"); }
        }

        /// <summary>
        /// Gets the RanorexGroupMemberIds.
        /// </summary>
        public virtual Guid[] RanorexGroupMemberIds
        {
            get { return GetAttributeValue<Guid[]>("ranorexgroupmemberids"); }
        }

        /// <summary>
        /// Gets the RanorexGroupObjectId.
        /// </summary>
        public virtual Guid RanorexGroupObjectId
        {
            get { return GetAttributeValue<Guid>("ranorexgroupobjectid"); }
        }

        /// <summary>
        /// Gets the list of capabilities the element needs to have to recognize this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
            get { return new string[] {
				"wpfgroupelement"}; }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="WpfGroupElement"/>.
        /// </summary>
        /// <param name="path">The ranorex path of the element.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator WpfGroupElement (string path)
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
        public static WpfGroupElement FromPath(string path)
        {
        	return new WpfGroupElement(Element.FromPath(path));
        }
        /// <summary>
        /// Performs an implicit conversion from <see cref="Element"/> to <see cref="WpfGroupElement"/>.
        /// </summary>
        /// <param name="element">The <see cref="Element"/> on which to base the conversion.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator WpfGroupElement (Element element)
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
        public static WpfGroupElement FromElement(Element element)
        {
            return new WpfGroupElement(element);
        }
    }
}
