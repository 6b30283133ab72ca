// Stand-in for the PlistCS property-list library (see Plist.cs): a piece of property-list XML that is written into
// a property list as it is.
namespace PlistCS {
	internal sealed class DocumentFragment {
		public DocumentFragment( string xml ) {
			Xml = xml;
		}

		public string Xml { get; }
	}
}
