/*
 * Converts between typed .NET values and XML-RPC message objects, and serializes calls and
 * responses to and from XML text. Outgoing MethodCall or MethodResponse objects go through
 * XmlSerializer into UTF-8 bytes or a string; incoming text is deserialized into a MethodResponse.
 * Its first parameter is then either mapped onto a requested type by reflection (Extract),
 * flattened into a property dictionary, or cast to a scalar. The reflective path recurses through
 * Extract for arrays, List<> types and structs, so nested responses are decoded depth-first. A
 * fault response raises RpcException before any value is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NLog;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Libs.Linq;

namespace Ranorex.Plugin.Mobile.XmlRpc
{
	using DateTime = System.DateTime;
	/// <summary>
	/// Class for serialization of procedure calls and deserialization of procedure call responses
	/// </summary>
	static internal class XmlRpcSerializer
	{
		/// <summary>
		/// Format arguments are the expected type's name and the ItemChoiceType actually found.
		/// </summary>
		const string ExcCannotDecodeResponse2A = "Cannot decode RpcResponse. Expected type was '{0}' but element of type '{1}' was found.";
		const string ExcDecodeMissingMember2A = "Failed to decode RPC response. The required member '{0}' for expected class '{1}' was missing.";

		static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// UTF-8 without a byte-order mark, used to turn serialized bytes back into a string.
		/// </summary>
		static readonly Encoding encoding = new UTF8Encoding(false);

		/// <summary>
		/// .NET types that Extract treats as scalars. A target type is decoded as a scalar only if
		/// it is in this list and the incoming value's kind is in SimpleItemTypes.
		/// </summary>
		static readonly List<Type> SimpleTypes = new List<Type>
		{
			typeof(bool),
			typeof(double),
			typeof(float),
			typeof(string),
			typeof(byte[]),
			typeof(DateTime),
			typeof(int),
			typeof(long)
		};

		/// <summary>
		/// Value kinds that count as scalars. Array and Struct are absent, so those always go down
		/// the array, collection or complex-type paths.
		/// </summary>
		static readonly List<ItemChoiceType> SimpleItemTypes = new List<ItemChoiceType>()
		{
			ItemChoiceType.Int,
			ItemChoiceType.Double,
			ItemChoiceType.DateTime,
			ItemChoiceType.Boolean,
			ItemChoiceType.I4,
			ItemChoiceType.I8,
			ItemChoiceType.Base64,
			ItemChoiceType.String
		};

		/// <summary>
		/// Extract the return value T from a MethodResponse.
		/// </summary>
		/// <typeparam name="T">the type of the extracted parameter</typeparam>
		/// <param name="response">the MethodResponse from which to extract the return value, possibly containing a Fault</param>
		/// <exception cref="RpcException">thrown if the remote call resulted in an exception on the server</exception>
		/// <exception cref="ArgumentException">thrown if the return value could not be deserialized to type T</exception>
		public static T Extract<T>(MethodResponse response)
		{
			if (response == null) { throw new ArgumentNullException("response"); }
			if (response.ResponseType == MethodResponseType.Fault)
			{
				// The fault is checked first because a fault response carries no usable
				// Parameters.
				throw new RpcException(response.Fault.FaultString);
			}
			// Only the first parameter is read, so the response must hold at least one.
			return (T)Extract(typeof(T), response.Parameters[0].Value);
		}

		internal static string SerializeToString(MethodCall mc)
		{
			byte[] charArr =  SerializeToByteArray(mc);
			return encoding.GetString(charArr, 0, charArr.Length);
		}

		internal static string SerializeToString(MethodResponse mr)
		{
			byte[] charArr =  SerializeToByteArray(mr);
			return encoding.GetString(charArr, 0, charArr.Length);
		}

		internal static MethodResponse Deserialize(string responseString)
		{
			// Any text containing "methodCall" is treated as an incoming call rather than a
			// response, and callers get null instead of a parsed object.
			if (IsDicoveryRequest(responseString))
			{
				return null;
			}
			// Outer whitespace is removed first, and then leading or trailing U+FEFF and U+200B
			// characters, so that the XML declaration starts at the first character.
			responseString = responseString.Trim().Trim('\uFEFF', '\u200B');
			var textReader = new DropInvalidXmlCharsStreamReader(StringExtensions.ToStream(responseString));
			// The empty default namespace lets elements without a namespace bind to
			// MethodResponse.
			var x = new XmlSerializer(typeof(MethodResponse),"");
			return (MethodResponse)(x.Deserialize(textReader));
		}

		internal static MethodCall DeserializeMethodCall(string serialized)
		{
			var stringReader = new StringReader(serialized);
			var x = new XmlSerializer(typeof(MethodCall));
			return (MethodCall)x.Deserialize(stringReader);
		}

		internal static byte[] SerializeToByteArray<T>(T mc)
		{
			var stream = new MemoryStream();
			var x = new XmlSerializer(typeof(T));
			var namespaces = new XmlSerializerNamespaces();
			// Mapping the empty prefix to the empty namespace keeps the serializer from adding its
			// default xsi and xsd namespace declarations to the root element.
			namespaces.Add("", "");
			var xmltw = new XmlTextWriter(stream, null);
			xmltw.Formatting = Formatting.Indented;
			x.Serialize(xmltw, mc, namespaces);
			// The writer buffers its output, so it must be flushed before the MemoryStream is
			// read, or the bytes may be incomplete.
			xmltw.Flush();
			return stream.ToArray();
		}

		internal static object[] XmlRpcParametersToObjectArray(List<Parameter> parameters)
		{
			var objArray = new object[parameters.Count];
			for (int i = 0; i < parameters.Count; i++)
			{
				// Boolean items are converted with Convert.ToBoolean; every other item is returned
				// as stored in Value.Item.
				if (parameters[i].Value.ItemType == ItemChoiceType.Boolean)
					objArray[i] = Convert.ToBoolean(parameters[i].Value.Item);
				else
					objArray[i] = parameters[i].Value.Item;
			}

			return objArray;
		}

		internal static Dictionary<string, object> ExtractProperties(MethodResponse response)
		{
			if (response == null)
			{
				return new Dictionary<string, object>();
			}

			// Assumes the first parameter is a struct; any other value kind makes the cast fail.
			return ExtractProperties((RpcStruct) response.Parameters[0].Value);
		}

		internal static List<string> ExtractStringArray(MethodResponse response)
		{
			var strs = new List<string>();
			var r = (RpcArray) response.Parameters[0].Value;
			foreach (var v in r.Data)
			{
				// Every array element must hold a string item, or the cast throws.
				var s = (string) v.Item;
				strs.Add(s);
			}
			return strs;
		}

		internal static bool HasI8Tag(RpcArray rpcProperties)
		{
			foreach (var value in rpcProperties.Data)
			{
				// Every array element is cast to RpcStruct. The scan returns true at the first I8
				// member in any struct.
				var RpcValues = (RpcStruct) value;
				foreach (Member m in RpcValues)
				{
					if (m.Value.ItemType == ItemChoiceType.I8)
					{
						return true;
					}
				}
			}
			return false;
		}
		internal static Dictionary<string, object> ExtractProperties(RpcStruct rpcProperties)
		{
			// Keys are lowercased and also compared case-insensitively, so "Text" and "text" in
			// one struct collide and Add throws.
			var properties = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var p in rpcProperties.Members)
			{
				var t = RpcValueToConcreteType(p.Value);
				properties.Add(p.Name.ToLowerInvariant(), t);
			}
			return properties;
		}

		internal static int GetIntParam(MethodResponse response)
		{
			try
			{
				// Relies on the Value conversion operators. On any failure the problem is logged
				// and 0 is returned, so a failed read looks the same as a real 0.
				return (int)response.Parameters[0].Value;
			}
			catch (Exception exc)
			{
				logger.Warn(()=>"Failed to extract int from method response, default will be returned. " + exc);
			}
			return 0;
		}

		internal static string GetStringParam(MethodResponse response)
		{
			try
			{
				return (string)response.Parameters[0].Value;
			}
			catch (Exception exc)
			{
				logger.Warn(()=>"Failed to extract string from method response. " + exc);
			}
			return null;
		}

		internal static byte[] GetBinParam(MethodResponse response)
		{
			try
			{
				return (byte[])response.Parameters[0].Value;
			}
			catch (Exception exc)
			{
				logger.Warn(()=>"Failed to extract binary data from method response. " + exc);
			}
			return null;
		}

		internal static bool GetBoolParam(MethodResponse response)
		{
			try
			{
				// The flag is read as an int, and any non-zero value means true.
				return (int)response.Parameters[0].Value != 0;
			}
			catch (Exception exc)
			{
				logger.Warn(()=>"Failed to extract boolean data from method response. " + exc);
			}
			return false;
		}

		internal static List<RpcStruct> ExtractResponseArray(MethodResponse response)
		{
			var myStructList = new List<RpcStruct>();
			var responseArr = (RpcArray)response.Parameters[0].Value;
			foreach (var element in responseArr.Data)
			{
				// Each array element must be a struct, or the cast throws.
				var myStruct = (RpcStruct)element;
				myStructList.Add(myStruct);
			}
			return myStructList;
		}

		/// <summary>
		/// Converts an XmlRpc array of element property structs into a list of PropertiesElements.
		/// </summary>
		internal static List<PropertiesElement> GetPropertyElements(RpcArray allElements, IPlatformRanorexConversion convert)
		{
			var result = new List<PropertiesElement>();
			foreach (var value in allElements.Data)
			{
				// Each struct goes through ExtractProperties, so property keys arrive lowercased.
				var propertyElement = new PropertiesElement(ExtractProperties((RpcStruct)value), convert);
				result.Add(propertyElement);
			}

			return result;
		}

		internal static object RpcValueToConcreteType(Value val)
		{
			switch (val.ItemType)
			{
				// Int and I4 both map to int, and only I8 produces a long. Struct and Base64
				// values fall to the default case and throw.
				case ItemChoiceType.Int:
					return (int)val;
				case ItemChoiceType.I4:
					return (int)val;
				case ItemChoiceType.String:
					return (string)val;
				case ItemChoiceType.Boolean:
					return (bool)val;
				case ItemChoiceType.DateTime:
					return (DateTime)val;
				case ItemChoiceType.Double:
					return (double)val;
				case ItemChoiceType.I8:
					return (long)val;
				case ItemChoiceType.Array:
					return CreateArray(val);
				default:
					throw new ArgumentException(MobileResources.ErrorXmlRcpValueToConcreteValue);
			}
		}

		internal static object CreateArray(Value val)
		{
			var values = (RpcArray)val;
			object[] objArray = new object[values.Data.Count];
			for (int i = 0; i < objArray.Length; i++)
				objArray[i] = RpcValueToConcreteType(values.Data[i]);

			return objArray;
		}

		/// <summary>
		/// Converts the result of an XmlRpc call to the concrete result data type.
		/// </summary>
		/// <exception cref="RpcException">thrown if the remote call resulted in an exception on the server</exception>
		/// <param name="response">The XmlRpc response data.</param>
		/// <returns>The result.</returns>
		internal static object ResponseToResult(MethodResponse response)
		{
			if (response.ResponseType == MethodResponseType.Fault)
			{
				throw new RpcException(response.Fault.FaultString);
			}
			// Returns the raw stored item of the first parameter without converting it, or null
			// when there are no parameters.
			return response.Parameters.Length > 0 ? response.Parameters[0].Value.Item : null;
		}

		private static object Extract(Type t, Value value)
		{
			//Handle lists
			Type listElementType;
			// The list check runs first so that later branches can exclude List<> types. It also
			// matches classes that derive from List<>.
			bool checkLits = IsGenericList(t, out listElementType);

			//Handle simple types
			if (IsSimpleType(t) && ValueIsSimpleType(value))
			{
				return ExtractSimpleType(t, value);
			}
			
			//Handle arrays
			if (t.IsArray && !checkLits)
			{
				// For example, int[] paired with an Array value goes to ExtractArrayType. If the
				// value is not an Array, control falls through to the final exception.
				if (value.ItemType == ItemChoiceType.Array)
				{
					return ExtractArrayType(t, value);
				}
			}

			//Handle collections
			if (checkLits)
			{
				if (value.ItemType == ItemChoiceType.Array)
				{
					return ExtractCollectionType(t, listElementType, value);
				}
			}

			//Handle complex types
			if (!(IsSimpleType(t) || checkLits || t.IsArray) && (value.ItemType == ItemChoiceType.Struct))
			{
				return ExtractComplexType(t, value);
			}

			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExcCannotDecodeResponse2A, t.FullName, value.ItemType));
		}

		private static object ExtractSimpleType(Type t, Value value)
		{
			try
			{
				//workaround for https://bugzilla.novell.com/show_bug.cgi?id=347354
				if (t == typeof(DateTime))
				{
					// DateTime is cast directly instead of going through Convert.ChangeType.
					return (DateTime)value;
				}
				// ChangeType allows widening between scalars, for example an Int item requested as
				// long.
				return Convert.ChangeType(value.Item, t);
			}
			catch (Exception exc)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExcCannotDecodeResponse2A, t, value.ItemType), exc);
			}
		}

		private static object ExtractCollectionType(Type t, Type listElementType, Value value)
		{
			var arr = (RpcArray) value;
			// The false argument means only a public parameterless constructor can be used.
			var col = (System.Collections.IList) Activator.CreateInstance(t, false);
			for (int i = 0; i < arr.Data.Count; i++)
			{
				// Each element is decoded recursively with the list's element type, so lists of
				// structs or of lists also work.
				var o = Extract(listElementType, arr.Data[i]);
				col.Add(o);
			}
			return col;
		}

		private static object ExtractArrayType(Type t, Value value)
		{
			var arr = (RpcArray)value;
			var elementType = t.GetElementType();
			Array col = Array.CreateInstance(elementType, arr.Data.Count);
			for (int i = 0; i < arr.Data.Count; i++)
			{
				var o = Extract(elementType, arr.Data[i]);
				col.SetValue(o, i);
			}
			return col;
		}

		private static object ExtractComplexType(Type t, Value value)
		{
			var structVal = (RpcStruct)value;
			var instance = Activator.CreateInstance(t);
			// Each property of the target is matched against the struct members by an exact,
			// case-sensitive name. Struct members with no matching property are ignored.
			foreach (var pi in ReflectionHelper.GetProperties(t, true))
			{
				if (ReflectionHelper.HasAttribute<XmlIgnoreAttribute>(pi))
				{
					continue;
				}
				var found = false;
				foreach (var m in structVal.Members)
				{
					if (pi.Name == m.Name)
					{
						found = true;
						//recursive call because we need to handle arrays and custom classes
						var obj = Extract(pi.PropertyType, m.Value);
						pi.SetValue(instance, obj, null);
						break;
					}
				}
				if (!found)
				{
					// A property with no matching member needs a DefaultValueAttribute, or
					// decoding fails.
					SetPropertyToDefaultValue(pi, instance);
				}
			}
			return instance;
		}

		private static void SetPropertyToDefaultValue(PropertyInfo pi, object instance)
		{
			// SingleOrDefault throws if a property carries more than one DefaultValueAttribute.
			var defValAttr = ReflectionHelper.GetPropertyAttributesWithType<DefaultValueAttribute>(pi).SingleOrDefault();
			if (defValAttr == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, ExcDecodeMissingMember2A, pi.Name, instance.GetType().FullName));
			}
			pi.SetValue(instance, defValAttr.Value, null);
		}

		private static bool IsGenericList(Type t, out Type elementType)
		{
			// Walks up the base-type chain so that a subclass of List<T> still yields T.
			do
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof (List<>))
				{
					elementType = t.GetGenericArguments()[0];
					return true;
				}
				t = t.BaseType;
			} while (t != null);
			elementType = null;
			return false;
		}

		private static bool IsSimpleType(Type t)
		{
			return SimpleTypes.Contains(t);
		}

		private static bool ValueIsSimpleType(Value value)
		{
			return SimpleItemTypes.Contains(value.ItemType);
		}

		private static void BuildElementTree(MobileFlavorElement parent, List<PropertiesElement> allElements, IPlatformRanorexConversion converter, IAppLogicChannel ac)
		{
			// Children are the elements whose ParentId equals the parent's Id. Recursing on each
			// child builds the tree depth-first from the flat list.
			IEnumerable<GenericUiElement> childs = from e in allElements
				where e.ParentId == parent.Id
				select new GenericUiElement(ac, converter, e.Properties, parent);
			parent.Children = childs.Cast<MobileFlavorElement>().ToList();
			foreach (GenericUiElement child in childs)
			{
				BuildElementTree(child, allElements, converter, ac);
			}
		}

		private static bool IsDicoveryRequest(string packet)
		{
			// Matches the substring anywhere in the packet, not only in the root element.
			return packet.IndexOf("methodCall") >= 0;
		}
	}
}
