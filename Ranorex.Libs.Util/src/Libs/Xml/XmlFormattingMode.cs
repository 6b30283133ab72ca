namespace Ranorex.Libs.Xml
{
	/// <summary>
	/// How XmlNode.ToXmlString and XmlDoc.Write lay out the text.
	/// </summary>
	public enum XmlFormattingMode
	{
		/// <summary>No line breaks or indentation.</summary>
		None,
		/// <summary>Nodes without children stay on the line of their parent.</summary>
		Compact,
		/// <summary>Every node on its own indented line.</summary>
		Multiline
	}
}
