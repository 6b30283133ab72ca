/*
 * Builds a one-line display label for an XML tree node from its name, the value of one primary
 * attribute, and each secondary attribute written as name='value'; a missing attribute shows as
 * empty.
 */
using System.Text;
using Ranorex.Libs.Xml;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public static class FormatHelper
	{
		public static string FormatLabel(Node<XmlNode> n, string primaryLabel, params string[] secondaryLabels)
		{
			var sb = new StringBuilder();
			sb.Append(n.Name ?? "(empty)");
			sb.Append(" " + n.Attributes.GetOrDefault(primaryLabel, string.Empty));

			foreach (var label in secondaryLabels)
			{
				sb.Append(" " + label + "='" + n.Attributes.GetOrDefault(label, string.Empty) + "'");
			}

			return sb.ToString();
		}
	}
}
