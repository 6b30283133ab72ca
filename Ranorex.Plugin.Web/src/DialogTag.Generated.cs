/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for DIALOG HTML tag.
	/// 
	/// Only dialogs that are shown non-declaratively are visible to the user. The
	/// dialog element may be styled using suitable CSS as a modal dialog, to cover the
	/// whole viewport and make the other parts of the document inert.
	/// </summary>
	public class DialogTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DialogTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DialogTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DialogTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets or sets the open. This attribute indicates that the dialog is active
		/// and is available for interaction.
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
			get { return new string[] { "dialogtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DialogTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DialogTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DialogTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DialogTag FromPath(string path)
		{
			return new DialogTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DialogTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DialogTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DialogTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DialogTag FromElement(Ranorex.Core.Element element)
		{
			return new DialogTag(element);
		}
	}
}
