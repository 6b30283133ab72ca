/*
 * Types that write themselves to a System.Xml XmlWriter supplied by the caller.
 */
namespace Ranorex.Core.Reporting.JUnit
{
  internal interface IXmlWritable
  {
    void WriteXml ( System.Xml.XmlWriter writer );
  }
}
