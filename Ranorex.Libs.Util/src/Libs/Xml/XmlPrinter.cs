using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Core;

namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// A simple XML 'printer' for writing XmlDocs
	/// </summary>
	public class XmlPrinter
	{
		/// <summary>
		/// XmlPrinter states.
		/// </summary>
		private enum XmlState { BeforeTag, InStartTag, InText, Complete };
		
		/// <summary>
		/// The header always ends in CRLF, whatever the writer's NewLine setting is.
		/// </summary>
		private const string XmlDocHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
		private XmlPrinter(TextWriter writer)
		{
			this.writer = writer;
		}
		
		private readonly TextWriter writer;
		private XmlState state;
		private int indentCount;
		private readonly Stack<string> tagNames = new Stack<string>();
		
		/// <summary>
		/// Prints the document with the given header and printable content
		/// </summary>
		/// <param name="writer">TextWriter where content will be written to</param>
		/// <param name="root">Printable content</param>
		/// <param name="includeHeader">If header should be included or not</param>
		public static void PrintDocument(IXmlPrintable root, TextWriter writer, bool includeHeader)
		{
			if(includeHeader)
				writer.Write(XmlDocHeader);

			var printer = new XmlPrinter(writer);
			printer.Print(root);
			// Setting Complete makes any later TagClose on this printer throw.
			printer.state = XmlState.Complete;
			writer.Flush();
		}

		/// <summary>
		/// Does the necessary preparations to start the document,
		/// returns XmlPrinter that assumes to be the root.
		/// </summary>
		/// <param name="writer">TextWriter where content will be written to</param>
		/// <param name="includeHeader">If header should be included or not</param>
		/// <returns></returns>
		public static XmlPrinter BeginDocument(TextWriter writer, bool includeHeader)
		{
			if(includeHeader)
				writer.Write(XmlDocHeader);
				
			return new XmlPrinter(writer);
		}

		/// <summary>
		/// Closes all open tags and prepare the document to be completed.
		/// </summary>
		/// <remarks>
		/// Should be used with <see cref="BeginDocument"/>.
		/// </remarks>
		public void CompleteDocument()
		{
			// Closes every tag still on the stack, innermost first, so the output is balanced even
			// if the caller forgot some closes.
			while(tagNames.Count > 0)
				TagClose();

			state = XmlState.Complete;
			writer.Flush();
		}

		/// <summary>
		/// Opens a tag with the given name
		/// </summary>
		/// <param name="tagName">Name of the tag</param>
		/// <returns>The printer</returns>
		/// <exception cref="ArgumentException">The tag string is empty or null</exception>
		/// <exception cref="InvalidOperationException">A tag cannot be opened in the current state</exception>
		public XmlPrinter TagOpen(string tag)
		{
			var tagName = tag;
			if(string.IsNullOrEmpty(tagName))
				throw new ArgumentException("tagName cannot be empty or null.");
			
			// The first content after an open tag writes the pending ">" before anything else.
			if(state == XmlState.InStartTag)
			{
				XmlPrintHelper.PrintStartTagClose(writer);
				state = XmlState.BeforeTag;
			}
			
			if(state != XmlState.BeforeTag && state != XmlState.InText)
				throw new InvalidOperationException("Invalid XmlPrinter state: " + state);
				
			XmlPrintHelper.PrintStartTagOpen(writer, indentCount, tagName);
			tagNames.Push(tagName);
			indentCount++;

			state = XmlState.InStartTag;
			return this;
		}

		/// <summary>
		/// Closes last open tag
		/// </summary>
		/// <returns>the printer</returns>
		/// <exception cref="InvalidOperationException">Document is complete</exception>
		public XmlPrinter TagClose()
		{
			if(state == XmlState.Complete)
				throw new InvalidOperationException("Invalid XmlPrinter state: " + state);
			
			// Calling this when no tag is open lets Stack.Pop throw InvalidOperationException.
			string tagName = tagNames.Pop();
			indentCount--;
			
			// Closing straight after the open tag still writes a full "<a>" followed by "</a>",
			// never a self-closing tag.
			if(state == XmlState.InStartTag)
				XmlPrintHelper.PrintStartTagClose(writer);
			
			XmlPrintHelper.PrintEndTag(writer, indentCount, tagName);
			
			state = XmlState.BeforeTag;
			return this;
		}

		/// <summary>
		/// Prints attribute in a format suitable for xml. Requires the XmlState to be InStartTag.
		/// </summary>
		/// <param name="name">Name of the attribute</param>
		/// <param name="value">Attribute to be printed</param>
		/// <exception cref="InvalidOperationException">Attribute cannot be printed now.</exception>
		/// <exception cref="ArgumentException">Name is empty or null</exception>
		public XmlPrinter Attribute(string n, string value)
		{
			var name = n;
			if(string.IsNullOrEmpty(name))
				throw new ArgumentException("name cannot be empty or null.");
			
			if(state != XmlState.InStartTag)
				throw new InvalidOperationException("Invalid XmlPrinter state: " + state);
				
			XmlPrintHelper.PrintAttribute(writer, indentCount, name, value);
			
			return this;
		}

		/// <summary>
		/// Prints encoded text. Sets the XmlState to InText.
		/// </summary>
		/// <param name="innerText">Text to be printed</param>
		/// <exception cref="InvalidOperationException">Text cannot be printed now.</exception>
		/// <exception cref="ArgumentNullException">InnerText is null</exception>
		public XmlPrinter Text(string text)
		{
			var innerText = text;
			PrepText(innerText);

			XmlPrintHelper.PrintInnerText(writer, indentCount, innerText);
			
			state = XmlState.InText;
			return this;
		}

		/// <summary>
		/// Prints raw text. Sets the XmlState to InText.
		/// </summary>
		/// <param name="innerText">Text to be printed</param>
		/// <exception cref="InvalidOperationException">Text cannot be printed now.</exception>
		/// <exception cref="ArgumentNullException">InnerText is null</exception>
		public XmlPrinter RawText(string innerText)
		{
			PrepText(innerText);

			XmlPrintHelper.PrintRawInnerText(writer, indentCount, innerText);
			
			state = XmlState.InText;
			return this;
		}
		
		/// <summary>
		/// Prints CData text. Sets the XmlState to InText.
		/// </summary>
		/// <param name="innerText">Text to be printed</param>
		/// <exception cref="InvalidOperationException">Text cannot be printed now.</exception>
		/// <exception cref="ArgumentNullException">InnerText is null</exception>
		public XmlPrinter CData(string innerText)
		{
			PrepText(innerText);

			XmlPrintHelper.PrintCDataText(writer, indentCount, innerText);

			state = XmlState.InText;
			return this;
		}

		/// <summary>
		/// Asks the printable to print its content and checks whether the tags are balanced.
		/// </summary>
		/// <param name="printable">Printable object</param>
		/// <exception cref="InvalidOperationException">Tags are not balanced after printing of the <paramref name="printable"/> is done.</exception>
		public XmlPrinter Print(IXmlPrintable printable)
		{
			// Remembers the stack depth so a printable that leaves tags open or closes too many is
			// detected afterwards.
			var count = tagNames.Count;
			try
			{
				printable.PrintXml(this);
			}
			catch(Exception)
			{
				throw;
			}
			
			// Whether an imbalance actually throws depends on TryThrowXmlDocException.
			if(count != tagNames.Count)
				CoreTypes.TryThrowXmlDocException(
					"Printable did not balance tags, before:" + count + " after:" + tagNames.Count);
			return this;
		}
		
		private void PrepText(string innerText)
		{
			if(innerText == null)
				throw new ArgumentNullException("innerText");

			if(state == XmlState.InStartTag)
			{
				XmlPrintHelper.PrintStartTagClose(writer);
				state = XmlState.BeforeTag;
			}
			
			if(state != XmlState.BeforeTag && state != XmlState.InText)
				throw new InvalidOperationException("Invalid XmlPrinter state: " + state);
		}
	}
}
