/*
 * Represents a single XML-RPC value. It is either one typed child element held in Item, with
 * ItemType naming that element, or bare text held in Text, and setting one side clears the other.
 * The From and Create factories build values with the matching ItemType, and the explicit casts
 * unwrap them back into .NET types. The obsolete implicit conversions simply forward to From.
 */
namespace Ranorex.Plugin.Mobile.XmlRpc {
	using System;
	using System.Xml.Serialization;

	[Serializable()]
	[XmlType]
	[XmlRoot("value")]
	public class Value {
		private string _Text;

		// We need to hold this value, because when the Text property is null and the Item is also null,
		// then production of the xml tag '<string />' occurs. This leads to an exception on Java side.
		// If we set Text to null the item has its previous value or is null if not defined so far.
		// So production of string element works well, because Text is already set to null at this 
		// time.
		private object _Item;

		/// <summary>
		/// XmlChoiceIdentifier makes the serializer take the element name from ItemType, because
		/// several names share a .NET type: int for i4, int and boolean, and string for string and
		/// dateTime.iso8601.
		/// </summary>
		[XmlElement("array", typeof(RpcArray))]
		[XmlElement("base64", typeof(System.Byte[]), DataType = "base64Binary")]
		[XmlElement("dateTime.iso8601", typeof(string))]
		[XmlElement("double", typeof(double))]
		[XmlElement("i4", typeof(int))]
		[XmlElement("i8", typeof(long))]
		[XmlElement("int", typeof(int))]
		[XmlElement("string", typeof(string))]
		[XmlElement("struct", typeof(RpcStruct))]
		[XmlElement("boolean", typeof(int))]
		[XmlChoiceIdentifier("ItemType")]
		public object Item {
			get { return _Item; }
			// Clearing _Text stops Item and Text from both being set at once.
			set {
				_Item = value;
				_Text = null;
			}
		}

		[XmlIgnore]
		public ItemChoiceType ItemType { get; set; }

		[XmlText]
		public string Text {
			get { return _Text; }
			// Also forces ItemType to String and drops Item, so a value read as bare text is
			// unwrapped through the string cast.
			set {
				ItemType = ItemChoiceType.String;
				_Text = value;
				_Item = null;
			}
		}

		public static explicit operator RpcStruct(Value value) {
			return (RpcStruct)value.Item;
		}
		
		public static explicit operator RpcArray(Value value) {
			return (RpcArray)value.Item;
		}

		public static explicit operator byte[] (Value value) {
			return (byte[])value.Item;
		}

		/// <summary>
		/// Accepts the compact form written by From(DateTime). If neither '-' nor '/' sits at index
		/// 4, dashes are inserted after the year and the month, so yyyyMMddTHH:mm:sszzz becomes
		/// yyyy-MM-ddTHH:mm:sszzz before DateTime.Parse. Item must be a string.
		/// </summary>
		public static explicit operator DateTime(Value value) {
			string dateTime = (string)value.Item;
			if(dateTime.IndexOf("-") != 4 && dateTime.IndexOf("/") != 4) {
				dateTime = string.Format("{0}-{1}-{2}", dateTime.Substring(0, 4), dateTime.Substring(4, 2), dateTime.Substring(6));
			}
			return DateTime.Parse(dateTime);
		}

		public static explicit operator double(Value value) {
			return (double)value.Item;
		}

		/// <summary>
		/// This is an unboxing cast, so Item must be exactly a boxed int; an i8 value holding a
		/// long throws InvalidCastException, whereas the long cast goes through Convert and accepts
		/// both.
		/// </summary>
		public static explicit operator int(Value value) {
			return (int)value.Item;
		}
		
		public static explicit operator long(Value value) {
			return Convert.ToInt64(value.Item);
		}

		/// <summary>
		/// Convert.ToBoolean maps the 0 or 1 int stored by From(bool) back to false or true.
		/// </summary>
		public static explicit operator bool(Value value) {
			return Convert.ToBoolean(value.Item);
		}
		
		/// <summary>
		/// Non-empty Text takes priority, which covers values deserialized as bare text without a
		/// string element; otherwise Item must be a string or null.
		/// </summary>
		public static explicit operator string(Value value) {
			if(!string.IsNullOrEmpty(value.Text)) {
				return value.Text;
			}

			return (string)value.Item;
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(RpcStruct item) {
			return From(item);
		}

		public static Value From(RpcStruct item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.Struct };
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(string item) {
			return From(item);
		}

		public static Value From(string item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.String };
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(int item) {
			return From(item);
		}

		public static Value From(int item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.Int };
		}

		/// <summary>
		/// Dispatches on the exact runtime type, so subclasses and other numeric types such as
		/// float or short throw NotSupportedException; a null input returns null.
		/// </summary>
		public static Value Create(object item) {
			if(item == null) {
				return null;
			}

			var type = item.GetType();
			Value retVal = null;
			if(type == typeof(string)) {
				retVal = From((string)item);
			}
			else if(type == typeof(double)) {
				retVal = From((double)item);
			}
			else if(type == typeof(int)) {
				retVal = From((int)item);
			}
			else if(type == typeof(long)) {
				retVal = From((long)item);
			}
			else if(type == typeof(DateTime)) {
				retVal = From((DateTime)item);
			}
			else if(type == typeof(byte[])) {
				retVal = From((byte[])item);
			}
			else if(type == typeof(bool)) {
				retVal = From((bool)item);
			}
			else if(type == typeof( RpcArray)) {
				retVal = From((RpcArray)item);
			}
			else if(type == typeof(RpcStruct)) {
				retVal = From((RpcStruct)item);
			}
			else {
				throw new NotSupportedException();
			}

			return retVal;
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(double item) {
			return From(item);
		}

		public static Value From(double item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.Double};
		}

		public static Value From(long item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.I8 };
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(DateTime item) {
			return From(item);
		}

		/// <summary>
		/// Writes the date without separators but with the UTC offset; the DateTime cast adds the
		/// separators back before parsing.
		/// </summary>
		public static Value From(DateTime item) {
			return new Value() {Item = item.ToString("yyyyMMddTHH:mm:sszzz"), ItemType = ItemChoiceType.DateTime};
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(byte[] item) {
			return From(item);
		}

		public static Value From(byte[] item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.Base64 };
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(RpcArray item) {
			return From(item);
		}

		public static Value From(RpcArray item) {
			return new Value() { Item = item, ItemType = ItemChoiceType.Array };
		}

		[Obsolete("Use static method .From() instead of implicit conversion.")]
		public static implicit operator Value(bool item) {
			return From(item);
		}

		/// <summary>
		/// Stores the bool as the int 1 or 0, because the boolean element is declared with
		/// typeof(int).
		/// </summary>
		public static Value From(bool item) {
			return new Value() { Item = Convert.ToInt32(item), ItemType = ItemChoiceType.Boolean };
		}
	}
}
