/*
 * Property list format: detected automatically, binary, or XML.
 */
namespace PlistCS {
	internal enum plistType {
		Auto,
		Binary,
		Xml
	}
}
