using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Ranorex.Plugin.WinApp.Interop
{
	internal class NamespaceProbingXmlNodeWrapper
	{
		private readonly XmlNode xmlNode;

		public NamespaceProbingXmlNodeWrapper (XmlNode xmlNode, ICollection<string> probedNamespaces)
		{
			this.xmlNode = xmlNode;
			ProbedNamespaces = probedNamespaces;
		}

		public ICollection<string> ProbedNamespaces { get; private set; }

		protected XmlNode XmlNode => xmlNode;

		/// <summary>
		/// Returns null when the element is absent under every probed namespace and without one, so
		/// callers must check.
		/// </summary>
		public NamespaceProbingXmlElementWrapper this[string name]
		{
			get
			{
				// We do not raise if we couldn't find the name because MS APIs are known to return namespace sets that
				// cannot be understood by itself.
				XmlElement node = null;
				foreach (string ns in ProbedNamespaces)
				{
					// There is no break, so when several namespaces match, the last in probe order
					// wins.
					XmlElement n = xmlNode[name, ns];
					if (n != null)
						node = n;
				}

				// Also check if the element without any namespace is present (according to the MSDN Universal App Model code sample).
				if (node == null)
					node = xmlNode[name];

				if (node == null)
					return null;

				return new NamespaceProbingXmlElementWrapper(node, ProbedNamespaces);
			}
		}
	}
}
