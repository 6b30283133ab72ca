/*
 * Converts objects to and from BinaryFormatter bytes; a null input gives null in both directions.
 */
namespace Ranorex.Libs.WinForms {
	using System;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;
	
	internal static class Desktop {
		
		public static MemoryStream Serialize(object value) {
			if (value == null) {
				return null;
			}
			
			// The returned stream is left positioned at its end, so readers must rewind it or call
			// ToArray.
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, value);
			return stream;
		}
		
		public static object Deserialize(byte[] bytes) {
			if (bytes == null) {
				return null;
			}
			
			using (MemoryStream stream = new MemoryStream(bytes)) {
				return new BinaryFormatter().Deserialize(stream);
			}
		}
	}
}
