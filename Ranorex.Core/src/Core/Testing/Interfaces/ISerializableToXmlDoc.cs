using Ranorex.Common.Types;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Interfaces
{
  /// <summary>
  /// Interface for things that are serializable to [an]other format[s]. 
  /// Should not be used by consumers.
  /// </summary>
  internal interface ISerializableToXmlDoc
  {
    /// <summary>
    /// Creates an XmlDoc for the given element.
    /// </summary>
    XmlDoc ToXmlDoc ( );
  }
}
