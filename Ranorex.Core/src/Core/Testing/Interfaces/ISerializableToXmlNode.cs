using System;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Conditions;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Interfaces
{
  /// <summary>
  /// Serializable to XML node
  /// </summary>
  internal interface ISerializableToXmlNode
  {
    /// <summary>
    /// Serializes the given element into the XmlNode.
    /// </summary>
    void SerializeToXml ( XmlNode node );
  }

}
