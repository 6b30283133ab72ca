using System;
using Ranorex.Core;
using Ranorex.Core.Repository;
namespace Ranorex
{
	/// <summary>
	/// Adapter for FlexElement.
	/// </summary>
	[AdapterFilter(typeof(FlexElementFilter))]
	public class FlexElement : Adapter
	{
		public string this[string attributeName]
		{
			get { return GetPropertyValue(attributeName); }
			set { SetPropertyValue(attributeName, value); }
		}
		public string GetPropertyValue(string name)
		{
			return GetPropertyValue(name, null);
		}
		public string GetStyle(string name)
		{
			return GetStyle(name, null);
		}
		/// <summary>Enables inheritance</summary>
		protected FlexElement(){}
		
		/// <summary>Creates a new adapter for the given element.
		/// <param name="element">The element used by this adapter.</param>
		/// </summary>
		public FlexElement(Ranorex.Core.Element element)
			: base(element)
		{
		}

		[RepositoryAttribute("automationname")]
		public virtual string AutomationName
		{
			get
			{
				return GetAttributeValue<string>("automationname");
			}
		}

		[RepositoryAttribute("automationvalue")]
		public virtual string AutomationValue
		{
			get
			{
				return GetAttributeValue<string>("automationvalue");
			}
		}

		[RepositoryAttribute("basetype")]
		public virtual string BaseType
		{
			get
			{
				return GetAttributeValue<string>("basetype");
			}
		}

		[RepositoryAttribute("displayname")]
		public virtual string DisplayName
		{
			get
			{
				return GetAttributeValue<string>("displayname");
			}
		}

		[RepositoryAttribute("flexuid")]
		public virtual string FlexUid
		{
			get
			{
				return GetAttributeValue<string>("flexuid");
			}
		}

		[RepositoryAttribute("fulltype")]
		public virtual string FullType
		{
			get
			{
				return GetAttributeValue<string>("fulltype");
			}
		}

		[RepositoryAttribute("id")]
		public virtual string Id
		{
			get
			{
				return GetAttributeValue<string>("id");
			}
		}

		[RepositoryAttribute("type")]
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("type");
			}
		}

		public virtual string GetPropertyValue(string name, string propertyname)
		{
			return (string)Element.InvokeAction("getpropertyvalue", name, propertyname);
		}

		public virtual string GetStyle(string name, string propertyname)
		{
			return (string)Element.InvokeAction("getstyle", name, propertyname);
		}

		public virtual void SetPropertyValue(string name, string value)
		{
			Element.InvokeAction("setpropertyvalue", name, value);
		}

		public virtual void SetStyle(string name, string value)
		{
			Element.InvokeAction("setstyle", name, value);
		}

		protected override string[] RequiredCapabilities
		{
			get { return new[] { "flexelement" }; }
		}

		/// <summary>Implicit conversion from path to a <c>FlexElement</c>
		/// <param name="path">The path used in the conversion.</param>
		/// <returns>An instance of <c>FlexElement</c> using the element found at path.</returns>
		/// </summary>
		public static implicit operator FlexElement(String path)
		{
			return FromPath(path);
		}

		/// <summary>Creates a adapter using the element found at the given path.
		/// <param name="path">The path used for creation of the adapter.</param>
		/// </summary>
		public static FlexElement FromPath(String path)
		{
			return new FlexElement(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>Implicit conversion from a <c>Element</c> to a <c>FlexElement</c>
		/// <param name="element">The element used in the conversion.</param>
		/// <returns>An instance of <c>FlexElement</c> using given element.</returns>
		/// </summary>
		public static implicit operator FlexElement(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>Creates a adapter using the given element.
		/// <param name="element">The element used for creation of the adapter.</param>
		/// </summary>
		public static FlexElement FromElement(Ranorex.Core.Element element)
		{
			return new FlexElement(element);
		}

	}
}
