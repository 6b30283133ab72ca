/*
 * Tells whether an XML-RPC method response carries a normal result or a fault.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	public enum MethodResponseType {
		Normal,
		Fault,
	}
}
