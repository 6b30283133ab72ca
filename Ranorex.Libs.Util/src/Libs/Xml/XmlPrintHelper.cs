/*
 * Writes the pieces of XML markup to a TextWriter for both XmlNode and XmlPrinter. An element
 * takes these calls in order: PrintStartTagOpen, PrintAttribute for each attribute,
 * PrintStartTagClose, its children, then PrintEndTag. Only in Multiline mode do the text, CDATA
 * and attribute writers add indentation and line breaks.
 */
using System.IO;

namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Helper class for simple printing inside node or <see cref="XmlPrinter"/>
	/// </summary>
	class XmlPrintHelper
	{
		internal static void PrintCDataText(TextWriter sw, int indentCount, string innerText, XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
		{
			// A null or empty CDATA value writes nothing at all, not even an empty section.
			if (string.IsNullOrEmpty(innerText))
				return;

			if (formattingMode == XmlFormattingMode.Multiline)
				PrintIndent(sw, indentCount);
				
			sw.Write("<![CDATA[");
			// A "]]>" inside the text is split across two sections so the section does not end early.
			sw.Write(innerText.Replace("]]>", "]]]]><![CDATA[>"));
			sw.Write("]]>");

			if (formattingMode == XmlFormattingMode.Multiline)
				sw.WriteLine();
		}

		internal static void PrintRawInnerText(TextWriter sw, int indentCount, string innerText, XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
		{
			// Unlike the other text writers, raw text has no empty check and is written without
			// encoding.
			if (formattingMode == XmlFormattingMode.Multiline)
				PrintIndent(sw, indentCount);
			
			sw.Write(innerText);

			if (formattingMode == XmlFormattingMode.Multiline)
				sw.WriteLine();
		}

		internal static void PrintInnerText(TextWriter sw, int indentCount, string innerText, XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
		{
			if (string.IsNullOrEmpty(innerText))
				return;

			if (formattingMode == XmlFormattingMode.Multiline)
				PrintIndent(sw, indentCount);

			// Text goes through HttpUtil.HtmlEncode, while raw text is written exactly as given.
			sw.Write(HttpUtil.HtmlEncode(innerText));

			if (formattingMode == XmlFormattingMode.Multiline)
				sw.WriteLine();
		}
 
		internal static void PrintAttribute(TextWriter sw, int indentCount, string name, string attrValue, XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
		{
			if (formattingMode == XmlFormattingMode.Multiline)
			{
				// Multiline puts each attribute on its own line, indented to indentCount. It
				// always writes a literal CR LF, not the writer's NewLine.
				sw.Write("\r\n");
				PrintIndent(sw, indentCount);
			}
			else
			{
				sw.Write(" ");
			}			

			sw.Write(name);
			sw.Write("=\"");
			sw.Write(HttpUtil.HtmlAttributeEncode(attrValue));
			sw.Write("\"");
		}

		/// <summary>
		/// The caller picks indentation and the trailing line break, so compact output can end a
		/// tag on the same line.
		/// </summary>
		internal static void PrintEndTag(TextWriter sw, int indentCount, string nodeName, bool withIndent = true, bool withTrailingCrLf = true)
		{
			if (withIndent)
				PrintIndent(sw, indentCount);
			
			sw.Write("</");
			sw.Write(nodeName);
			sw.Write(">");
			
			if (withTrailingCrLf)
				sw.WriteLine();
		}
		
		internal static void PrintStartTagClose(TextWriter sw, XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
		{
			sw.Write(">");
			if (formattingMode == XmlFormattingMode.Multiline)
				sw.WriteLine();
		}
		
		/// <summary>
		/// Compact starts every tag on a new line. None writes no indentation before the tag.
		/// </summary>
		internal static void PrintStartTagOpen(TextWriter sw, int indentCount, string nodeName, XmlFormattingMode mode = XmlFormattingMode.Multiline)
		{
			switch (mode)
			{
				case XmlFormattingMode.None:
					break;
				case XmlFormattingMode.Compact:
					sw.WriteLine();
					goto default;
				default:
					PrintIndent(sw, indentCount);
					break;
			}
			
			sw.Write('<');
			// The tag is left open so that attributes can follow before PrintStartTagClose writes
			// '>'.
			sw.Write(nodeName);
		}
		
		private static void PrintIndent(TextWriter sw, int count)
		{
			var cnt = count;
			// A count of zero or less writes no indent.
			while(cnt-- > 0)
				sw.Write(XmlDoc.IndentString);
		}
	}
}
