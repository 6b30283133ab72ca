/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DETAILS HTML tag.
	/// 
	/// Many browsers show a disclosure widget to hide and show the contents of
	/// the &lt;details&gt; element.
	/// </summary>
	public class DetailsTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DetailsTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DetailsTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DetailsTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DetailsTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets or sets the open. This attribute indicates if the contents
		/// of the &lt;details&gt; element are initially visible (open) or initially hidden (closed).
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>
		/// String containing the open.
		/// </value>
		public virtual string Open
		{
			get { return (string)(GetAttributeValue<string>("open")); }
			set { Element.SetAttributeValue("open", value); }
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
			get { return new string[] { "detailstag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DetailsTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DetailsTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DetailsTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DetailsTag FromPath(string path)
		{
			return new DetailsTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DetailsTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DetailsTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DetailsTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DetailsTag FromElement(Ranorex.Core.Element element)
		{
			return new DetailsTag(element);
		}
	}
}
