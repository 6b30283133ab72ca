/*
 * Reads an XML file or stream with RxXmlTextReader, node by node, until it finds the first
 * requested attribute or element text. No tree is built. Errors give null: the file-based
 * attribute preview discards the exception, and the other two previews log a warning.
 * ToValidXmlString removes or replaces characters that are not valid in XML.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using NLog;
using Ranorex.Core;

namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// Names one element/attribute pair to look for. CheckValue is an optional filter that can also
	/// transform the value.
	/// </summary>
	internal struct PreviewXmlData
	{
		/// <summary>
		/// Returning false rejects the value, so the search moves on to the next entry or element.
		/// When it returns true, the out value becomes the result.
		/// </summary>
		public delegate bool CheckValueHandler(string attributeValue, out string checkedAttributeValue);

		public readonly string ElementName;
		public readonly string AttributeName;
		public readonly CheckValueHandler CheckValue;

		public PreviewXmlData(string elementName, string attributeName)
			: this(elementName, attributeName, null)
		{
		}

		public PreviewXmlData(string elementName, string attributeName, CheckValueHandler checkValue)
		{
			ElementName = elementName;
			AttributeName = attributeName;
			CheckValue = checkValue;
		}
	}

	internal static class XmlTools
	{
		/// <summary>
		/// A missing file or malformed XML also returns null here, and nothing is logged.
		/// </summary>
		internal static string PreviewXmlAttribute(string xmlFileName, params PreviewXmlData[] previewXmlData)
		{
			try
			{
				using (var rxTextReader = RxXmlTextReader.FromFile(xmlFileName))
				{
					return GetXmlAttribute(rxTextReader, previewXmlData);
				}
			}
			catch (System.Exception)
			{
			}

			return null;
		}

		internal static string PreviewXmlElement(string xmlFileName, string elementName)
		{
			string result = null;
			try
			{
				using (var rxTextReader = RxXmlTextReader.FromFile(xmlFileName))
				{
					while(rxTextReader.Read()) {
						// The extra Read moves to the node just after the start tag. For
						// <name>abc</name> it returns "abc". An empty Value lets the scan continue
						// from that node.
						if (rxTextReader.NodeType == System.Xml.XmlNodeType.Element &&
							rxTextReader.Name == elementName &&
							rxTextReader.Read() &&
							rxTextReader.Value!=string.Empty) {
							return rxTextReader.Value;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				logger.Warn(() => "Exception caught in PreviewXmlElement() while parsing " + xmlFileName + " for elements with name " + elementName + ". " + ex?.ToString());
			}

			return result;
		}

		internal static string PreviewXmlAttribute(Stream xmlStream, params PreviewXmlData[] previewXmlData)
		{
			string result = null;
			var initialPosition = xmlStream.Position;

			try
			{
				// The StreamReader detects a byte order mark and leaves the caller's stream open
				// when it is disposed.
				using (var rxTextReader = new RxXmlTextReader(new StreamReader(xmlStream, Encoding.UTF8, true, 1024, true)))
				{
					result = GetXmlAttribute(rxTextReader, previewXmlData);
				}
			}
			catch (System.Exception ex)
			{
				logger.Warn(() => "Exception caught in PreviewXmlElement() while parsing Stream. " + ex?.ToString());
			}
			
			// The position is restored even after a failure, so the caller can read the stream
			// again from where it was.
			xmlStream.Position = initialPosition;
			return result;
		}
		
		internal static string ToValidXmlString(string s, char? replacement=null)
		{
			// The replacement is checked before the empty check, so an invalid replacement throws
			// even when s is empty.
			if (replacement != null && !Unicode.IsValidCharacter(replacement.Value))
				throw new ArgumentException("replacement is not a valid xml character.");
			
			if (string.IsNullOrEmpty(s))
				return s;

			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				var ch = s[i];
				if (Unicode.IsValidCharacter(ch))
					sb.Append(ch);
				else {
					if (replacement != null)
						sb.Append(replacement.Value);
				}
			}
				
			return sb.ToString();
		}

		/// <summary>
		/// Standard replacement character '�'
		/// </summary>
		internal const char StandardReplacementChar = '\uFFFD';

		/// <summary>
		/// Reads content of the given XML file untill it finds a match for the previewXml passed in as parameter.
		/// </summary>
		/// <param name="xr"> XML file reader</param>
		/// <param name="previewXmlData"> PreviewXml element that contains the element name and the attribute name to search for</param>
		/// <returns> Value of the element or null if not found</returns>
		private static string GetXmlAttribute(RxXmlTextReader xr, PreviewXmlData[] previewXmlData)
		{
			while (xr.Read())
			{
				if (xr.NodeType == System.Xml.XmlNodeType.Element)
				{
					// Entries are tried in array order for each element, so the first entry that
					// matches on the earliest element wins.
					foreach (var previewXml in previewXmlData)
					{
						var result = xr.GetAttribute(previewXml.AttributeName);
						if (xr.Name == previewXml.ElementName && result != null)
						{
							if (previewXml.CheckValue == null ||
							    previewXml.CheckValue(result, out result))
							{
								return result;
							}
						}
					}
				}
			}
			// This point is reached only at the end of the document, with no match found.
			return null;
		}

		private static readonly Logger logger = LoggerFactory.Get();
	}
}
