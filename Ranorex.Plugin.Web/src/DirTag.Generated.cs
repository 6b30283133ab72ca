/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DIR HTML tag.
	/// 
	/// DIR is not a phrase tag. It is no longer supported in HTML 4.01. Nevertheless
	/// it is supported by Internet Explorer, Firefox and Netscape. It defines a
	/// directory list.
	/// </summary>
	public class DirTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DirTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DirTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DirTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DirTag(Ranorex.Core.Element element) : base(element) { }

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
			get { return new string[] { "dirtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DirTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DirTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DirTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DirTag FromPath(string path)
		{
			return new DirTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DirTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DirTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DirTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DirTag FromElement(Ranorex.Core.Element element)
		{
			return new DirTag(element);
		}
	}
}
