/*
 * Types that load their own state from a given XML node.
 */
using Ranorex.Common.Types;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Interfaces
{
  internal interface IXmlDeserializable
  {
    void DeserializeFromXml ( XmlNode node );
  }


}
