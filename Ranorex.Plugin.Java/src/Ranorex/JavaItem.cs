namespace Ranorex
{
	using System.Diagnostics.CodeAnalysis;
	
	/// <summary>
	/// Provides access to properties, methods and events of a Java item.
	/// </summary>
	public class JavaItem : Ranorex.Adapter
	{
		/// <summary>
		/// Creates a new JavaItem instance, but does not set a valid AdapterHost.
		/// </summary>
		protected JavaItem()
		{
		}
		
		/// <summary>
		/// Creates a new JavaItem instance and sets the AdapterHost of this instance to the specified value. 
		/// </summary>
		/// <param name="element">An AdapterHost through which all calls to the represented target resource are made.</param>
		public JavaItem(Ranorex.Core.Element element) : base(element)
		{
		}
		// -------------------------------------
		// Properties
		// -------------------------------------
		
		/// <summary>
		/// Gets or sets the Expanded of the current JavaItem instance.
		/// </summary>
		public virtual bool Expanded
		{
			get
			{
				// GetAttributeValue converts to bool, so the host's attribute must be convertible
				// to a boolean.
				return GetAttributeValue<bool>("expanded");
			}
			set
			{
				// Writes through the element, so expanding or collapsing acts on the live control
				// rather than a cached value.
				Element.SetAttributeValue("expanded", value);
			}
		}
		
		/// <summary>
		/// Gets the ItemId of the current JavaItem instance.
		/// </summary>
		public virtual string ItemId
		{
			get
			{
				// Returned as a string even when the host stores a number.
				return GetAttributeValue<string>("itemid");
			}
		}
		
		/// <summary>
		/// Holds all required capabilities that an host must have to ensure the proper functionality of this adapter. The value is <c>javaitem</c>.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get
			{
				// The capability string must match what the host element reports, or this adapter
				// cannot wrap it.
				return new string[] {
						"javaitem"};
			}
		}
		// -------------------------------------
		// Operators
		// -------------------------------------
		
		/// <summary>Enables implicit conversion from a string to a JavaItem.</summary>
		/// <param name="path">Path of the adapter.</param>
		/// <returns>The resulting JavaItem object.</returns>
		public static implicit operator JavaItem(string path)
		{
			// Path resolution happens here, so a bad path fails at conversion time rather than at
			// first use.
			return new JavaItem(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Enables conversion from a string to a JavaItem.
		/// </summary>
		/// <param name="path">Path of the adapter.</param>
		/// <returns>The resulting JavaItem object.</returns>
		public static JavaItem FromPath(string path)
		{
			return new JavaItem(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>Enables implicit conversion from an Element to a JavaItem.</summary>
		/// <param name="element">Element representing the adapter.</param>
		/// <returns>The resulting JavaItem object.</returns>
		public static implicit operator JavaItem(Ranorex.Core.Element element)
		{
			return new JavaItem(element);
		}
		
		/// <summary>
		/// Enables conversion from an Element to a JavaItem.
		/// </summary>
		/// <param name="element">Element representing the adapter.</param>
		/// <returns>The resulting JavaItem object.</returns>
		public static JavaItem FromElement(Ranorex.Core.Element element)
		{
			return new JavaItem(element);
		}
		// -------------------------------------
	}
}
