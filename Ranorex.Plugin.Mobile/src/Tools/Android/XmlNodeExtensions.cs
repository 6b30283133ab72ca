using System;
using System.Xml;

namespace Ranorex.Plugin.Mobile.Tools.Android {
	internal static class XmlNodeExtensions {
		/// <summary>
		/// Walks the nodes below <paramref name="root"/> in document order; after an element's children the
		/// element is handed on once more as <see cref="XmlNodeType.EndElement"/>.
		/// </summary>
		public static void IterateThroughAllNodes(this XmlNode root, Action<XmlNode, XmlNodeType> action) {
			foreach(XmlNode node in root.ChildNodes) {
				action(node, node.NodeType);
				node.IterateThroughAllNodes(action);
				if(node.NodeType == XmlNodeType.Element) {
					action(node, XmlNodeType.EndElement);
				}
			}
		}
	}
}
