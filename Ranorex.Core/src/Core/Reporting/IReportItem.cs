using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes a report item.</summary>
  public interface IReportItem
	{
    /// <summary>Translates the report item into an <see cref="XmlNode"/> object. </summary>
    /// <param name="doc">The <see cref="XmlDoc"/> object the <see cref="XmlNode"/> belongs to.</param>
    /// <returns>The corresponding <see cref="XmlNode"/> object for this report item.</returns>
    XmlNode ToXmlNode(XmlDoc doc);
	}
}
