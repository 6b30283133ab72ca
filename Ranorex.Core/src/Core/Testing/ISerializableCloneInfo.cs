/*
 * Writes clone information to an XmlNode and reads it back, given the owning test suite entry
 * root.
 */
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
  internal interface ISerializableCloneInfo
  {
    void SerializeCloneInfo(XmlNode node);

    void DeSerializeCloneInfo(XmlNode node,
        ITestSuiteEntryRoot owner);
  }

}
