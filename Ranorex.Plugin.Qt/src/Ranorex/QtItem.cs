using System.Diagnostics.CodeAnalysis;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>Represents a Ranorex QtItem item</summary>
	public class QtItem : Adapter
	{
		/// <summary>
		/// Wraps the item
		/// </summary>
		/// <param name="element">The item to wrap</param>
		public QtItem(Ranorex.Core.Element element) : base(element) { }
		/// <summary>The &apos;accessibledescription&apos; attribute of the item. </summary>
		public virtual string AccessibleDescription
		{
			get
			{
				return GetAttributeValue<string>("accessibledescription");
			}
		}
		/// <summary>The &apos;accessibletext&apos; attribute of the item. </summary>
		public virtual string AccessibleText
		{
			get
			{
				return GetAttributeValue<string>("accessibletext");
			}
		}
		/// <summary>The &apos;backcolor&apos; attribute of the item. </summary>
		public virtual object BackColor
		{
			get
			{
				return GetAttributeValue<object>("backcolor");
			}
		}
		/// <summary>The &apos;editabletext&apos; attribute of the item. </summary>
		public virtual string EditableText
		{
			get
			{
				return GetAttributeValue<string>("editabletext");
			}
		}
		/// <summary>The &apos;statustip&apos; attribute of the item. </summary>
		public virtual string StatusTip
		{
			get
			{
				return GetAttributeValue<string>("statustip");
			}
		}
		/// <summary>The &apos;textcolor&apos; attribute of the item. </summary>
		public virtual object TextColor
		{
			get
			{
				return GetAttributeValue<object>("textcolor");
			}
		}
		/// <summary>The &apos;tooltip&apos; attribute of the item. </summary>
		public virtual string ToolTip
		{
			get
			{
				return GetAttributeValue<string>("tooltip");
			}
		}
		/// <summary>The &apos;userdata&apos; attribute of the item. </summary>
		public virtual object UserData
		{
			get
			{
				return GetAttributeValue<object>("userdata");
			}
		}
		/// <summary>Protected constructor for dynamic initialization</summary>
		protected QtItem() : base() { }
		/// <summary>Gets an array of all required capabilities for this adapter type.</summary>
		protected override string[] RequiredCapabilities
		{
			get
			{
				return new string[] { "qtitem" };
			}
		}
		/// <summary>Tries to create the specified item as adapter based on the <see cref="Ranorex.QtItem"/>.</summary>
		/// <param name="path">Repository path of the desired item.</param>
		[SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Ranorex.QtItem(string path)
		{
			return Ranorex.QtItem.FromPath(path);
		}
		/// <summary>Tries to create the specified item as adapter based on the <see cref="Ranorex.QtItem"/>.</summary>
		/// <param name="path">Repository path of the desired item.</param>
		/// <returns>new created instance.</returns>
		public static Ranorex.QtItem FromPath(string path)
		{
			return new Ranorex.QtItem(Ranorex.Core.Element.FromPath(path));
		}
		/// <summary>Tries to create the specified item as adapter based on the <see cref="Ranorex.QtItem"/>.</summary>
		/// <param name="element">Element instance is used to initialize the adapter instance.</param>
		[SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Ranorex.QtItem(Ranorex.Core.Element element)
		{
			return Ranorex.QtItem.FromElement(element);
		}
		/// <summary>Tries to create the specified item as adapter based on the <see cref="Ranorex.QtItem"/>.</summary>
		/// <param name="element">Element instance is used to initialize the adapter instance.</param>
		/// <returns>New created instance.</returns>
		public static Ranorex.QtItem FromElement(Ranorex.Core.Element element)
		{
			return new Ranorex.QtItem(element);
		}
	}
}
