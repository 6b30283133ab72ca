/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for COL HTML tag.
	/// 
	/// COL is not a phrase tag. It is used within a table to identify one
	/// or more columns of elements.
	/// </summary>
	public class ColTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected ColTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ColTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public ColTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets or sets the horizontal align. This attribute is supported by
		/// all browsers.
		/// 
		/// There may be more than one possible value for this attribute, for example:
		/// left, center, right.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>
		/// String containing the align.
		/// </value>
		public virtual string Align
		{
			get { return (string)(GetAttributeValue<string>("align")); }
			set { Element.SetAttributeValue("align", value); }
		}

		/// <summary>
		/// Gets or sets the span. This attribute is supported by all browsers.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the span.</value>
		public virtual string Span
		{
			get { return (string)(GetAttributeValue<string>("span")); }
			set { Element.SetAttributeValue("span", value); }
		}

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
		/// Gets or sets the vertical align. This attribute is supported by
		/// Internet Explorer, Mozilla and Netscape.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the valign.</value>
		public virtual string Valign
		{
			get { return (string)(GetAttributeValue<string>("valign")); }
			set { Element.SetAttributeValue("valign", value); }
		}

		/// <summary>
		/// Gets or sets the width. This attribute is supported by all browsers.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the width.</value>
		public virtual string Width
		{
			get { return (string)(GetAttributeValue<string>("width")); }
			set { Element.SetAttributeValue("width", value); }
		}

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "coltag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="ColTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator ColTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="ColTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static ColTag FromPath(string path)
		{
			return new ColTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="ColTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator ColTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="ColTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static ColTag FromElement(Ranorex.Core.Element element)
		{
			return new ColTag(element);
		}
	}
}
