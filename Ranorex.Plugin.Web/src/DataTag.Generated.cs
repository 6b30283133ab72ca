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
	public class DataTag : Adapter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataTag"/> class.
		/// Meant for internal use only.
		/// </summary>
		protected DataTag() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DataTag"/> class.
		/// </summary>
		///
		/// <param name="element">Element is the representing Ranorex element.</param>
		public DataTag(Ranorex.Core.Element element) : base(element) { }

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
		/// Gets or sets the value.
		/// 
		/// IMPORTANT: If the attribute does not exist, an exception is thrown.
		/// </summary>
		///
		/// <value>String containing the value.</value>
		public virtual string Value
		{
			get { return (string)(GetAttributeValue<string>("value")); }
			set { Element.SetAttributeValue("value", value); }
		}

		/// <summary>
		/// Gets the capabilities an element needs to be represented by this adapter.
		/// </summary>
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "datatag" }; }
		}

		/// <summary>
		/// Converts a path to a <see cref="DataTag"/> adapter.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		public static implicit operator DataTag(string path)
		{
			return FromPath(path);
		}

		/// <summary>
		/// Creates a <see cref="DataTag"/> adapter for the element found at the given path.
		/// </summary>
		///
		/// <param name="path">The path of the element.</param>
		/// <returns>The new adapter.</returns>
		public static DataTag FromPath(string path)
		{
			return new DataTag(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>
		/// Converts an element to a <see cref="DataTag"/> adapter.
		/// </summary>
		///
		/// <param name="element">The element to convert.</param>
		public static implicit operator DataTag(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>
		/// Creates a <see cref="DataTag"/> adapter for the given element.
		/// </summary>
		///
		/// <param name="element">The element to adapt.</param>
		/// <returns>The new adapter.</returns>
		public static DataTag FromElement(Ranorex.Core.Element element)
		{
			return new DataTag(element);
		}
	}
}
