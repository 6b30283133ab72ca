/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DEL HTML tag.
	/// 
	/// DEL is a phrase tag. It identifies a deleted or changed text.
	/// </summary>
	public class DelTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DelTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DelTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DelTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DelTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets or sets the cite. This attribute is supported by
		/// Internet Explorer 6, Firefox and Netscape.
		/// 
		/// It contains a URI that designates a source document or message for
		/// the information quoted.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the cite URI.</value>
		public virtual string Cite
		{
			get { return (string)(GetAttributeValue<string>("cite")); }
			set { Element.SetAttributeValue("cite", value); }
		}

		/// <summary>
		/// Gets or sets the datetime. This attribute is supported by
		/// Internet Explorer 6, Firefox and Netscape.
		/// 
		/// It gives the date and time of the negation or illustration.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the datetime.</value>
		public virtual string Datetime
		{
			get { return (string)(GetAttributeValue<string>("datetime")); }
			set { Element.SetAttributeValue("datetime", value); }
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
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "deltag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DelTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DelTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DelTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DelTag FromPath(string path)
		{
			return new DelTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DelTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DelTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DelTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DelTag FromElement(Ranorex.Core.Element element)
		{
			return new DelTag(element);
		}
	}
}
