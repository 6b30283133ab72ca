namespace Ranorex.Core.Data {
	using Ranorex.Core.Testing;
	using Ranorex.Libs.Xml;

	/// <summary>
	/// Represents the definition of a constant value in a <see cref="ModuleGroup"/>
	/// </summary>
	public class ModuleGroupConstantValue : ModuleVarItem {

		/// <summary>
		/// The name of the XML-Node that represents this class as an XML.
		/// </summary>
		public static readonly string XmlNodeName = "constantvalue";

		/// <summary>
		/// The constructor initializes all variables to the appropriate values.
		/// </summary>
		/// <param name="name"> Assigned name of this constant value.</param>
		public ModuleGroupConstantValue(string name,
			CaseInsensitiveString id,
			CaseInsensitiveString moduleId,
			string moduleName)
			: base(name, id, moduleId, moduleName, string.Empty, string.Empty) {

		}

		/// <summary>
		/// Constructor for serialization.
		/// </summary>
		/// <param name="node">XML node that can be used for Get-operations.</param>
		public ModuleGroupConstantValue(XmlNode node)
			: base(node) {
			node.Name = XmlNodeName;
		}

		/// <summary>
		/// Returns an XML node representing this object.
		/// </summary>
		public override XmlNode ToXmlNode() {
			var node = base.ToXmlNode();
			node.Name = XmlNodeName;
			return node;
		}

		/// <summary>
		/// Returns a string version of this class instance.
		/// </summary>
		public override string ToString() {
			return Name.ToString();
		}

	}
}
