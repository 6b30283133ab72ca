/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DD HTML tag.
	/// 
	/// DD is not a phrase tag. It defines a definition in a definition list.
	/// </summary>
	public class DdTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DdTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DdTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DdTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DdTag(Ranorex.Core.Element element) : base(element) { }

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
			get { return new string[] { "ddtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DdTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DdTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DdTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DdTag FromPath(string path)
		{
			return new DdTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DdTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DdTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DdTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DdTag FromElement(Ranorex.Core.Element element)
		{
			return new DdTag(element);
		}
	}
}
