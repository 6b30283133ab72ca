/*
 * Gives access to an IXmlPrintable object through its single property.
 */
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
  internal interface IReportItemPrintable
  {
    IXmlPrintable Printable { get; }
  }
}
