using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Ranorex.Core.Utils.Xml
{
    /// <summary>
    /// Converts objects to and from XML strings with <see cref="XmlSerializer"/>.
    /// </summary>
    public static class StringXmlSerializer
    {
        /// <summary>Serializes <paramref name="value"/> to an indented XML string.</summary>
        public static string Serialize<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var stringWriter = new Utf8StringWriter())
            using (var writer = XmlWriter.Create(stringWriter, settings))
            {
                serializer.Serialize(writer, value);
                writer.Flush();
                return stringWriter.ToString();
            }
        }

        /// <summary>Deserializes an object of type <typeparamref name="T"/> from an XML string.</summary>
        public static T Deserialize<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
