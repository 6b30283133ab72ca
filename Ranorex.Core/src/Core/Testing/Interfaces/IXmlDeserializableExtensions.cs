/*
 * Creates a T with its parameterless constructor and fills it from the first child node of the
 * given XML document.
 */
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Interfaces
{
    internal static class IXmlDeserializableExtensions
    {
        public static T To<T>(this XmlDoc doc) where T : IXmlDeserializable, new()
        {
            T xmlSerializableObject = new();
            xmlSerializableObject.DeserializeFromXml(doc.Children[0]);
            return xmlSerializableObject;
        }
    }
}
