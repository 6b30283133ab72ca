/*
 * Wraps one XML-RPC param element around a single value, which starts as an empty Value rather
 * than null.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	using System;
	using System.Xml.Serialization;

	[Serializable()]
	[XmlType("param")]
	[XmlRoot("param")]
	public class Parameter {
		public Parameter() {
			this.Value = new Value();
		}

		[XmlElement("value")]
		public Value Value { get; set; }
	}

}
