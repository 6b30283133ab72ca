// Stand-in for the PlistCS property-list reader/writer (its source is not in the tree and no registry
// serves it): the calls the iOS instrumentation makes, handing on to plist-cil.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Claunia.PropertyList;

namespace PlistCS {
	internal static class Plist {
		/// <summary>
		/// Kept for the callers that switch it around writing; plist-cil indents data elements alike.
		/// </summary>
		public static bool UseIndentForDataElement { get; set; }

		/// <summary>
		/// Reads an XML or binary property list into dictionaries, lists, strings, numbers, dates and byte arrays.
		/// </summary>
		public static object readPlist( Stream stream, plistType type ) {
			return Unwrap( PropertyListParser.Parse( stream ) );
		}

		/// <summary>
		/// PlistCS's types: dictionaries as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, integers as int
		/// where they fit.
		/// </summary>
		private static object Unwrap( NSObject value ) {
			switch ( value ) {
				case NSDictionary dictionary:
					var dict = new Dictionary<string, object>();
					foreach ( var entry in dictionary ) {
						dict[entry.Key] = Unwrap( entry.Value );
					}
					return dict;
				case NSArray array:
					return array.Select( Unwrap ).ToList();
				case NSNumber number when number.isInteger():
					var integer = number.ToLong();
					return integer >= int.MinValue && integer <= int.MaxValue ? (object)(int)integer : integer;
				default:
					return value.ToObject();
			}
		}

		public static string writeXml( object value ) {
			return Wrap( value ).ToXmlPropertyList();
		}

		private static NSObject Wrap( object value ) {
			switch ( value ) {
				case DocumentFragment fragment:
					return PropertyListParser.Parse( Encoding.UTF8.GetBytes( "<plist version=\"1.0\">" + fragment.Xml + "</plist>" ) );
				case IDictionary dictionary:
					var dict = new NSDictionary();
					foreach ( DictionaryEntry entry in dictionary ) {
						dict.Add( (string)entry.Key, Wrap( entry.Value ) );
					}
					return dict;
				case IList list when !( value is byte[] ):
					var array = new NSArray();
					foreach ( var item in list ) {
						array.Add( Wrap( item ) );
					}
					return array;
				default:
					return NSObject.Wrap( value );
			}
		}

		public static void writeXml( object value, Stream stream ) {
			var bytes = Encoding.UTF8.GetBytes( writeXml( value ) );
			stream.Write( bytes, 0, bytes.Length );
		}
	}
}
