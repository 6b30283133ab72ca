using System;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>Represents a Ranorex QtElement element</summary>
	public class QtElement : Adapter
	{
		/// <summary>
		/// Wraps the element
		/// </summary>
		/// <param name="element">The element to wrap</param>
		public QtElement(Ranorex.Core.Element element) : base(element) { }
		/// <summary>Invoke the &apos;performclick&apos; action</summary>
		public virtual void PerformClick()
		{
			Element.InvokeAction("performclick", 0, 0);
		}
		/// <summary>The &apos;accessibledescription&apos; attribute of the element. </summary>
		public virtual string AccessibleDescription
		{
			get
			{
				return GetAttributeValue<string>("accessibledescription");
			}
		}
		/// <summary>The &apos;accessiblename&apos; attribute of the element. </summary>
		public virtual string AccessibleName
		{
			get
			{
				return GetAttributeValue<string>("accessiblename");
			}
		}
		/// <summary>The &apos;basetype&apos; attribute of the element. </summary>
		public virtual string BaseType
		{
			get
			{
				return GetAttributeValue<string>("basetype");
			}
		}
		/// <summary>The &apos;internalid&apos; attribute of the element. </summary>
		public virtual long InternalId
		{
			get
			{
				return GetAttributeValue<long>("internalid");
			}
		}
		/// <summary>The &apos;name&apos; attribute of the element. </summary>
		public virtual string Name
		{
			get
			{
				return GetAttributeValue<string>("name");
			}
		}
		/// <summary>The &apos;tooltip&apos; attribute of the element. </summary>
		public virtual string ToolTip
		{
			get
			{
				return GetAttributeValue<string>("tooltip");
			}
		}
		/// <summary>The &apos;type&apos; attribute of the element. </summary>
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("type");
			}
		}
		/// <summary>Invoke the &apos;getpropertyvalue&apos; action</summary>
		public virtual object GetPropertyValue(string name)
		{
			return Element.InvokeAction("getpropertyvalue", name);
		}
		/// <summary>Invoke the &apos;invokemethod&apos; action</summary>
		public virtual void InvokeMethod(string name)
		{
			Element.InvokeAction("invokemethod", name);
		}
		/// <summary>Invoke the &apos;performclick&apos; action</summary>
		/// <param name="x">Index 0, default value "0"</param>
		/// <param name="y">Index 1, default value "0"</param>
		public virtual void PerformClick(int x, int y)
		{
			Element.InvokeAction("performclick", x, y);
		}
		/// <summary>Invoke the &apos;setpropertyvalue&apos; action</summary>
		public virtual void SetPropertyValue(string name, object value)
		{
			Element.InvokeAction("setpropertyvalue", name, value);
		}
		/// <summary>Protected constructor for dynamic initialization</summary>
		protected QtElement() : base() { }
		/// <summary>Gets an array of all required capabilities for this adapter type.</summary>
		protected override string[] RequiredCapabilities
		{
			get
			{
				return new string[] { "qtelement" };
			}
		}
		/// <summary>Tries to create the specified element as adapter based on the <see cref="Ranorex.QtElement"/>.</summary>
		/// <param name="path">Repository path of the desired element.</param>
		[SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Ranorex.QtElement(string path)
		{
			return Ranorex.QtElement.FromPath(path);
		}
		/// <summary>Tries to create the specified element as adapter based on the <see cref="Ranorex.QtElement"/>.</summary>
		/// <param name="path">Repository path of the desired element.</param>
		/// <returns>new created instance.</returns>
		public static Ranorex.QtElement FromPath(string path)
		{
			return new Ranorex.QtElement(Ranorex.Core.Element.FromPath(path));
		}
		/// <summary>Tries to create the specified element as adapter based on the <see cref="Ranorex.QtElement"/>.</summary>
		/// <param name="element">Element instance is used to initialize the adapter instance.</param>
		[SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Ranorex.QtElement(Ranorex.Core.Element element)
		{
			return Ranorex.QtElement.FromElement(element);
		}
		/// <summary>Tries to create the specified element as adapter based on the <see cref="Ranorex.QtElement"/>.</summary>
		/// <param name="element">Element instance is used to initialize the adapter instance.</param>
		/// <returns>New created instance.</returns>
		public static Ranorex.QtElement FromElement(Ranorex.Core.Element element)
		{
			return new Ranorex.QtElement(element);
		}
	}
}
