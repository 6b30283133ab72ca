/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for COMMAND HTML tag.
	/// 
	/// COMMAND is not a phrase tag. It defines a command.
	/// </summary>
	public class CommandTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected CommandTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public CommandTag(Ranorex.Core.Element element) : base(element) { }

		/// <summary>
		/// Gets or sets the checked state. This attribute is only relevant
		/// for a radio type command element.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the checked.</value>
		public virtual string Checked
		{
			get { return (string)(GetAttributeValue<string>("checked")); }
			set { Element.SetAttributeValue("checked", value); }
		}

		/// <summary>
		/// Gets or sets the disabled state. This attribute is supported by
		/// Firefox 2 only.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the disabled.</value>
		public virtual string Disabled
		{
			get { return (string)(GetAttributeValue<string>("disabled")); }
			set { Element.SetAttributeValue("disabled", value); }
		}

		/// <summary>
		/// Gets or sets the icon image source. This attribute is supported by
		/// Firefox 2 only.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the icon.</value>
		public virtual string Icon
		{
			get { return (string)(GetAttributeValue<string>("icon")); }
			set { Element.SetAttributeValue("icon", value); }
		}

		/// <summary>
		/// Gets or sets the label (the visible title). This attribute is supported by
		/// Firefox 2 only.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the label.</value>
		public virtual string Label
		{
			get { return (string)(GetAttributeValue<string>("label")); }
			set { Element.SetAttributeValue("label", value); }
		}

		/// <summary>
		/// Gets or sets the radiogroup name. This attribute is only relevant
		/// for a radio type command element.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the radiogroup.</value>
		public virtual string RadioGroup
		{
			get { return (string)(GetAttributeValue<string>("radiogroup")); }
			set { Element.SetAttributeValue("radiogroup", value); }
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
		/// Gets or sets the type. This attribute is only relevant
		/// for a radio type command element.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the type.</value>
		public virtual string Type
		{
			get { return (string)(GetAttributeValue<string>("type")); }
			set { Element.SetAttributeValue("type", value); }
		}

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "commandtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="CommandTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator CommandTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="CommandTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static CommandTag FromPath(string path)
		{
			return new CommandTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="CommandTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator CommandTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="CommandTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static CommandTag FromElement(Ranorex.Core.Element element)
		{
			return new CommandTag(element);
		}
	}
}
