/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DT HTML tag.
	/// 
	/// DT is not a phrase tag. It identifies a term being defined in a
	/// definition list.
	/// </summary>
	public class DtTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DtTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DtTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DtTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DtTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets or sets the title. This attribute is often used to display a
		/// tooltip text when hovering the mouse pointer over an element.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the title.</value>
		public virtual string Title
		{
			get { return (string)(GetAttributeValue<string>("title")); }
			set { Element.SetAttributeValue("title", value); }
		}

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "dttag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DtTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DtTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DtTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DtTag FromPath(string path)
		{
			return new DtTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DtTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DtTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DtTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DtTag FromElement(Ranorex.Core.Element element)
		{
			return new DtTag(element);
		}
	}
}
