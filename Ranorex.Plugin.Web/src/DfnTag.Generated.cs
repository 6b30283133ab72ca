/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DFN HTML tag.
	/// 
	/// DFN is a phrase tag. It indicates the defining instance of a term.
	/// The usual presentation is italic.
	/// </summary>
	public class DfnTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DfnTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DfnTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DfnTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DfnTag(Ranorex.Core.Element element) : base(element) { }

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
			get { return new string[] { "dfntag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DfnTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DfnTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DfnTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DfnTag FromPath(string path)
		{
			return new DfnTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DfnTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DfnTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DfnTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DfnTag FromElement(Ranorex.Core.Element element)
		{
			return new DfnTag(element);
		}
	}
}
