/*
 * Represents an XML-RPC array as a data element holding a list of value items, starting with an
 * empty list.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;

	[System.SerializableAttribute()]
	[XmlType]
	public class RpcArray {

		public RpcArray() {
			Data = new List<Value>();
		}

		[XmlArray("data")]
		[XmlArrayItem("value", typeof(Value))]
		public List<Value> Data { get; set; }
	}
}
