/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for the EMBED HTML tag.
	/// 
	/// EMBED  allows the embedding of non-standard HTML content.
	/// </summary>
	public class EmbedTag : WebElement
	{
		/// <summary>
		/// Gets the native object.
		/// </summary>
		///
		/// <value>The native object.</value>
		public virtual object NativeObject
		{
			get { return Element.GetAttributeValue("nativeobject"); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EmbedTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected EmbedTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="EmbedTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public EmbedTag(Ranorex.Core.Element element) : base(element) { }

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
		/// Gets or sets the autostart. This attribute is "true" or "false".
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>
		/// String containing the autostart.
		/// </value>
		public virtual string Autostart
		{
			get { return (string)(GetAttributeValue<string>("autostart")); }
			set { Element.SetAttributeValue("autostart", value); }
		}

		/// <summary>
		/// Gets or sets the height. This attribute is supported by
		/// all browsers.
		/// 
		/// There may be more than one possible value for this attribute.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the height.</value>
		public virtual string Height
		{
			get { return (string)(GetAttributeValue<string>("height")); }
			set { Element.SetAttributeValue("height", value); }
		}

		/// <summary>
		/// Gets or sets the href. This attribute is supported by
		/// all browsers.
		/// 
		/// It contains the URI of the source document of the element.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the href.</value>
		public virtual string Href
		{
			get { return (string)(GetAttributeValue<string>("href")); }
			set { Element.SetAttributeValue("href", value); }
		}

		/// <summary>
		/// Gets or sets the loop. This attribute is "true" or "false".
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the loop.</value>
		public virtual string Loop
		{
			get { return (string)(GetAttributeValue<string>("loop")); }
			set { Element.SetAttributeValue("loop", value); }
		}

		/// <summary>
		/// Gets or sets the name. This attribute is supported by
		/// all browsers.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the name.</value>
		public virtual string Name
		{
			get { return (string)(GetAttributeValue<string>("name")); }
			set { Element.SetAttributeValue("name", value); }
		}

		/// <summary>
		/// Gets or sets the playcount. This attribute is supported by
		/// Firefox and Netscape (npasplayer.so only).
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the playcount.</value>
		public virtual string Playcount
		{
			get { return (string)(GetAttributeValue<string>("playcount")); }
			set { Element.SetAttributeValue("playcount", value); }
		}

		/// <summary>
		/// Gets or sets the pluginspage. This attribute is suppported by
		/// Firefox and Netscape.
		/// 
		/// It contains a URL which the embed element plugin can pull directly
		/// from Netscape's site. If the correct plugin is not already installed
		/// the browser will go to the defined URL to obtain that plugin.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>
		/// String containing the pluginspage.
		/// </value>
		public virtual string Pluginspage
		{
			get { return (string)(GetAttributeValue<string>("pluginspage")); }
			set { Element.SetAttributeValue("pluginspage", value); }
		}

		/// <summary>
		/// Gets or sets the plugin URL. This attribute is supported by
		/// all browsers.
		/// 
		/// It contains a URI to a the missing version of a plugin defined by the
		/// type.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the plugin URL.</value>
		public virtual string Pluginurl
		{
			get { return (string)(GetAttributeValue<string>("pluginurl")); }
			set { Element.SetAttributeValue("pluginurl", value); }
		}

		/// <summary>
		/// Gets or sets the source. This attribute is supported by
		/// all browsers.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the source.</value>
		public virtual string Src
		{
			get { return (string)(GetAttributeValue<string>("src")); }
			set { Element.SetAttributeValue("src", value); }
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
		/// Gets or sets the width. This attribute is supported by
		/// all browsers.
		/// 
		/// There may be more than one possible value for this attribute.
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
			get { return new string[] { "embedtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="EmbedTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator EmbedTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="EmbedTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static EmbedTag FromPath(string path)
		{
			return new EmbedTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="EmbedTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator EmbedTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="EmbedTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static EmbedTag FromElement(Ranorex.Core.Element element)
		{
			return new EmbedTag(element);
		}
	}
}
