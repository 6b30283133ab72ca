/*
 * Names the XML-RPC value element tags. XmlEnum maps each member to its tag text, so I4 serializes
 * as "i4", and IncludeInSchema set to false keeps the enum out of generated schemas.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	using System;
	using System.Xml.Serialization;

	[Serializable()]
	[XmlType(IncludeInSchema = false)]
	public enum ItemChoiceType {
		[XmlEnum("array")]
		Array,
		[XmlEnum("base64")]
		Base64,
		[XmlEnum("dateTime.iso8601")]
		DateTime,
		[XmlEnum("double")]
		Double,
		[XmlEnum("i4")]
		I4,
		[XmlEnum("i8")]
		I8,
		[XmlEnum("int")]
		Int,
		[XmlEnum("string")]
		String,
		[XmlEnum("struct")]
		Struct,
		[XmlEnum("boolean")]
		Boolean,
	}
}
