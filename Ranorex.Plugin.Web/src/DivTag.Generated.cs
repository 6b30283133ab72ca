/*
* NOTE: Do NOT modify this file. (It was generated automatically.)
*/
using Ranorex;
using Ranorex.Core.Testing;
using System;

namespace Ranorex
{
	/// <summary>
	/// Base type for &lt;div&gt;, &lt;span&gt;, &lt;em&gt;, &lt;b&gt;, &lt;i&gt;, &lt;u&gt;, &lt;pre&gt;, &lt;code&gt; or &lt;data&gt; HTML tag.
	/// 
	/// &lt;div&gt; are typically block-level elements. They do not produce
	/// any special formatting.
	///
	/// &lt;span&gt; define an inline style within other block elements.
	///
	/// &lt;time&gt; and &lt;i&gt; define text emphasis. &lt;em&gt; emphasizes the importance of
	/// a word or a phrase.
	///
	/// &lt;b&gt; is used to achieve a normal text emphasis.
	///
	/// &lt;u&gt; is used to add an underline.
	///
	/// &lt;pre&gt; usually preserves the white space within this element. If this
	/// is not desired &lt;code&gt; has to be used instead.
	///
	/// &lt;data&gt; does not define a special formatting. Its primary purpose
	/// is to provide the value of a named item in XML, RDF and other markup
	/// languages.
	/// </summary>
	public class DivTag : WebElement
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DivTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DivTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DivTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DivTag(Ranorex.Core.Element element) : base(element) { }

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
			get { return new string[] { "divtag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DivTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DivTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DivTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DivTag FromPath(string path)
		{
			return new DivTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DivTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DivTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DivTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DivTag FromElement(Ranorex.Core.Element element)
		{
			return new DivTag(element);
		}
	}
}
