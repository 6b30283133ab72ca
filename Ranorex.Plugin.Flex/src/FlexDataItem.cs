using System;
using Ranorex.Core;
using Ranorex.Core.Repository;
namespace Ranorex
{
	/// <summary>
	/// Adapter for FlexDataItem.
	/// </summary>
	[AdapterFilter(typeof(FlexDataItemFilter))]
	public class FlexDataItem : Adapter
	{
		/// <summary>Enables inheritance</summary>
		protected FlexDataItem(){}
		
		/// <summary>Creates a new adapter for the given element.
		/// <param name="element">The element used by this adapter.</param>
		/// </summary>
		public FlexDataItem(Ranorex.Core.Element element)
			: base(element)
		{
		}

		[RepositoryAttribute("dataitemtype")]
		public virtual string DataItemType
		{
			get
			{
				return GetAttributeValue<string>("dataitemtype");
			}
		}

		[RepositoryAttribute("expandable")]
		public virtual bool Expandable
		{
			get
			{
				return GetAttributeValue<bool>("expandable");
			}
		}

		[RepositoryAttribute("expanded")]
		public virtual bool Expanded
		{
			get
			{
				return GetAttributeValue<bool>("expanded");
			}
			set
			{
				Element.SetAttributeValue("expanded", value);
			}
		}

		public virtual string GetPropertyValue(string name)
		{
			return (string)Element.InvokeAction("getpropertyvalue", name);
		}

		public virtual void SetPropertyValue(string name, string value)
		{
			Element.InvokeAction("setpropertyvalue", name, value);
		}

		protected override string[] RequiredCapabilities
		{
			get { return new[] { "flexdataitem" }; }
		}

		/// <summary>Implicit conversion from path to a <c>FlexDataItem</c>
		/// <param name="path">The path used in the conversion.</param>
		/// <returns>An instance of <c>FlexDataItem</c> using the element found at path.</returns>
		/// </summary>
		public static implicit operator FlexDataItem(String path)
		{
			return FromPath(path);
		}

		/// <summary>Creates a adapter using the element found at the given path.
		/// <param name="path">The path used for creation of the adapter.</param>
		/// </summary>
		public static FlexDataItem FromPath(String path)
		{
			return new FlexDataItem(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>Implicit conversion from a <c>Element</c> to a <c>FlexDataItem</c>
		/// <param name="element">The element used in the conversion.</param>
		/// <returns>An instance of <c>FlexDataItem</c> using given element.</returns>
		/// </summary>
		public static implicit operator FlexDataItem(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>Creates a adapter using the given element.
		/// <param name="element">The element used for creation of the adapter.</param>
		/// </summary>
		public static FlexDataItem FromElement(Ranorex.Core.Element element)
		{
			return new FlexDataItem(element);
		}

	}
}
