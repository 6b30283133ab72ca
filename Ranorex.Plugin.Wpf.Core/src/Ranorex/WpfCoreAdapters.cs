/*
 * Three adapter classes wrap a Ranorex.Core.Element and expose its attributes as typed properties
 * and one action as a method, both looked up by lowercase name on the wrapped element. Each class
 * passes one capability name to the base Adapter through RequiredCapabilities. Instances come from
 * the public constructor, from FromPath or FromElement, or from implicit conversions of a path
 * string or an Element, and the conversions just forward to those factory methods.
 */
using System;

namespace Ranorex
{
	public class WpfCoreElement : Adapter
	{
		/// <summary>
		/// Only derived classes can use this constructor, and it passes no element to the base.
		/// </summary>
		protected WpfCoreElement()
		{
		}

		public WpfCoreElement(Ranorex.Core.Element element)
			: base(element)
		{
		}

		/// <summary>
		/// Each property calls GetAttributeValue&lt;T&gt; on every access and caches nothing here.
		/// The type argument chooses the conversion, for example string for ids and bool for the
		/// header flags.
		/// </summary>
		public virtual string AutomationId => GetAttributeValue<string>("automationid");

		public virtual string AutomationProperties_AcceleratorKey => GetAttributeValue<string>("automationproperties_acceleratorkey");

		public virtual string AutomationProperties_AccessKey => GetAttributeValue<string>("automationproperties_accesskey");

		public virtual string AutomationProperties_HelpText => GetAttributeValue<string>("automationproperties_helptext");

		public virtual bool AutomationProperties_IsColumnHeader => GetAttributeValue<bool>("automationproperties_iscolumnheader");

		public virtual bool AutomationProperties_IsRequiredForForm => GetAttributeValue<bool>("automationproperties_isrequiredforform");

		public virtual bool AutomationProperties_IsRowHeader => GetAttributeValue<bool>("automationproperties_isrowheader");

		public virtual string AutomationProperties_ItemStatus => GetAttributeValue<string>("automationproperties_itemstatus");

		public virtual string AutomationProperties_ItemType => GetAttributeValue<string>("automationproperties_itemtype");

		/// <summary>
		/// Read as object, so the caller gets the value uncast and must check its runtime type.
		/// </summary>
		public virtual object AutomationProperties_LabeledBy => GetAttributeValue<object>("automationproperties_labeledby");

		public virtual string AutomationProperties_Name => GetAttributeValue<string>("automationproperties_name");

		public virtual string BaseType => GetAttributeValue<string>("basetype");

		public virtual string FullType => GetAttributeValue<string>("fulltype");

		public virtual string Name => GetAttributeValue<string>("name");

		public virtual string Type => GetAttributeValue<string>("type");

		public virtual bool UiaDisconnectAllProviders()
		{
			// The action is invoked with an empty argument array. The result is unboxed to bool,
			// so a null result throws NullReferenceException and a non-bool result throws
			// InvalidCastException.
			return (bool)Element.InvokeAction("uiadisconnectallproviders", new object[0]);
		}

		/// <summary>
		/// Returns a new one-element array on every access.
		/// </summary>
		protected override string[] RequiredCapabilities => new[] { "wpfcoreelement" };

		/// <summary>
		/// Lets a path string be assigned directly to a WpfCoreElement variable. The path is
		/// resolved through FromPath at the moment of conversion.
		/// </summary>
		public static implicit operator WpfCoreElement(string path)
		{
			return FromPath(path);
		}

		public static WpfCoreElement FromPath(string path)
		{
			// Whatever Element.FromPath throws or returns goes straight to the caller. This method
			// adds no error handling.
			return new WpfCoreElement(Ranorex.Core.Element.FromPath(path));
		}

		public static implicit operator WpfCoreElement(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Wraps the given element as is and does not check it first.
		/// </summary>
		public static WpfCoreElement FromElement(Ranorex.Core.Element element)
		{
			return new WpfCoreElement(element);
		}
	}

	public class WpfCoreGroupElement : Adapter
	{
		protected WpfCoreGroupElement()
		{
		}

		public WpfCoreGroupElement(Ranorex.Core.Element element)
			: base(element)
		{
		}

		/// <summary>
		/// The group ids are read as Guid values, so the attribute must convert to Guid.
		/// </summary>
		public virtual Guid RanorexGroupLeaderId => GetAttributeValue<Guid>("ranorexgroupleaderid");

		/// <summary>
		/// Returns the member ids as one Guid array in a single read.
		/// </summary>
		public virtual Guid[] RanorexGroupMemberIds => GetAttributeValue<Guid[]>("ranorexgroupmemberids");

		public virtual Guid RanorexGroupObjectId => GetAttributeValue<Guid>("ranorexgroupobjectid");

		public virtual bool UiaDisconnectAllProviders()
		{
			return (bool)Element.InvokeAction("uiadisconnectallproviders", new object[0]);
		}

		protected override string[] RequiredCapabilities => new[] { "wpfcoregroupelement" };

		public static implicit operator WpfCoreGroupElement(string path)
		{
			return FromPath(path);
		}

		public static WpfCoreGroupElement FromPath(string path)
		{
			return new WpfCoreGroupElement(Ranorex.Core.Element.FromPath(path));
		}

		public static implicit operator WpfCoreGroupElement(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		public static WpfCoreGroupElement FromElement(Ranorex.Core.Element element)
		{
			return new WpfCoreGroupElement(element);
		}
	}

	/// <summary>
	/// Exposes the Win32 window levels and the WpfNative flag of the wrapped element.
	/// </summary>
	public class WpfCoreWin32Element : Adapter
	{
		protected WpfCoreWin32Element()
		{
		}

		public WpfCoreWin32Element(Ranorex.Core.Element element)
			: base(element)
		{
		}

		/// <summary>
		/// The owner and parent levels are read as int.
		/// </summary>
		public virtual int Win32OwnerWindowLevel => GetAttributeValue<int>("win32ownerwindowlevel");

		public virtual int Win32ParentWindowLevel => GetAttributeValue<int>("win32parentwindowlevel");

		public virtual bool WpfNative => GetAttributeValue<bool>("wpfnative");

		public virtual bool UiaDisconnectAllProviders()
		{
			return (bool)Element.InvokeAction("uiadisconnectallproviders", new object[0]);
		}

		protected override string[] RequiredCapabilities => new[] { "wpfcorewin32element" };

		public static implicit operator WpfCoreWin32Element(string path)
		{
			return FromPath(path);
		}

		public static WpfCoreWin32Element FromPath(string path)
		{
			return new WpfCoreWin32Element(Ranorex.Core.Element.FromPath(path));
		}

		public static implicit operator WpfCoreWin32Element(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		public static WpfCoreWin32Element FromElement(Ranorex.Core.Element element)
		{
			return new WpfCoreWin32Element(element);
		}
	}
}
