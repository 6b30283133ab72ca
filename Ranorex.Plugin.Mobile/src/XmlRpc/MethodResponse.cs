/*
 * Models an XML-RPC methodResponse for XmlSerializer that holds either a parameter list or a
 * fault, with ResponseType recording which of the two was last set. The serializer reads and
 * writes both through Item, and the element name (fault or params) decides the branch. Parameters
 * and Fault give typed access and return null for the branch that is not in effect.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	using System;
	using System.Xml.Serialization;

	[Serializable()]
	[XmlType(AnonymousType = true)]
	[XmlRoot("methodResponse", IsNullable = false)]
	public class MethodResponse {
		/// <summary>
		/// The tag name is lowercase, and the channel searches for START_TAG and END_TAG
		/// case-insensitively, so they still match the serialized methodResponse element.
		/// </summary>
		public const string TAG_NAME = "methodresponse";
		public const string START_TAG = "<" + TAG_NAME + ">";
		public const string END_TAG = "</" + TAG_NAME + ">";

		[XmlElement("id")]
		public int ResponseId { get; set; }

		[XmlIgnore]
		public MethodResponseType ResponseType { get; private set; }

		private Parameter[] _Parameters;
		private Fault _Fault;

		public MethodResponse() {
			_Parameters = new Parameter[0];
			_Fault = new Fault();
		}

		[XmlIgnore]
		public Parameter[] Parameters
		{
			get {
				if(ResponseType == MethodResponseType.Fault) return null;
				return _Parameters;
			}
			set {
				_Parameters = value;
				ResponseType = MethodResponseType.Normal;
			}
		}

		public Fault Fault {
			get {
				if(ResponseType == MethodResponseType.Normal) return null;
				return _Fault;
			}
			set {
				_Fault = value;
				ResponseType = MethodResponseType.Fault;
			}
		}

		[XmlElement("fault", typeof(Fault))]
		[XmlElement("params", typeof(Parameter[]))]
		public Object Item
		{
			get {
				if(MethodResponseType.Fault == ResponseType) {
					return _Fault;
				} else {
					return _Parameters;
				}
			}
			// Deserialization comes through here: a Fault switches to fault mode, a Parameter[]
			// switches to normal mode, and any other type is rejected with InvalidCastException.
			set {
				if(value is Fault) {
					ResponseType = MethodResponseType.Fault;
					_Fault = ((Fault)value);
				} else {
					if(value is Parameter[]) {
						ResponseType = MethodResponseType.Normal;
						_Parameters = ((Parameter[])value);
					} else {
						throw new System.InvalidCastException("Method Response can contain only faults or parameters");
					}
				}
			}
		}
	}
}
