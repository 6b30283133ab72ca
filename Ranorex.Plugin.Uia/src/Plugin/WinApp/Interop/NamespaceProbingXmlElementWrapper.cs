using System.Collections.Generic;
using System.Xml;

namespace Ranorex.Plugin.WinApp.Interop
{
	internal class NamespaceProbingXmlElementWrapper : NamespaceProbingXmlNodeWrapper
	{
		public NamespaceProbingXmlElementWrapper(XmlElement xmlElement, ICollection<string> probedNamespaces)
			: base(xmlElement, probedNamespaces)
		{}

		/// <summary>
		/// The cast holds because this constructor only accepts an XmlElement.
		/// </summary>
		public XmlElement XmlElement => (XmlElement)XmlNode;

		public string InnerText
		{
			get => XmlElement.InnerText;
			set => XmlElement.InnerText = value;
		}

		public XmlNodeList ChildNodes => XmlNode.ChildNodes;

		/// <summary>
		/// Returns an empty string, not null, for a missing attribute.
		/// </summary>
		public string GetAttribute(string name)
		{
			return XmlElement.GetAttribute(name);
		}
	}
}
