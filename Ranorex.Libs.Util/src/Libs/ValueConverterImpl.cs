using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Libs.WinApi;
using Ranorex.Core;

namespace Ranorex.Libs
{
    /// <summary>
    /// Provides static methods for converting values considering the current culture info. Supports nullable types and marshalling of some types
    /// </summary>
    internal static class ValueConverterImpl
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        static readonly Type stringType = typeof(string);
        static readonly SizeConverter SizeConverter = new SizeConverter();
        static readonly Dictionary<Type, ValueFromStringDelegate> customFromConverters = new Dictionary<Type, ValueFromStringDelegate>();
        static readonly Dictionary<Type, ValueToStringDelegate> customToConverters = new Dictionary<Type, ValueToStringDelegate>();
        
        static readonly ConcurrentDictionary<Type, string> typeNameCache = new ConcurrentDictionary<Type, string>();
        
        /// <summary>Custom converter to be used in FromString() and ToString()</summary>
        /// <param name="type">Target type to be converted.</param>
        /// <param name="fromConv">Converter string -> any.</param>
        /// <param name="toConv">Converter any -> string.</param>
        public static void RegisterCustomConverter(Type type, ValueFromStringDelegate fromConv, ValueToStringDelegate toConv)
        {
            customFromConverters[type] = fromConv;
            customToConverters[type] = toConv;
        }

        /// <summary>Converts a string representation of any value to its desired target type.</summary>
        /// <typeparam name="T">Target type.</typeparam>
        /// <param name="argName">Name of the argument.</param>
        /// <param name="value">String representation of the value.</param>
        /// <returns>The converted value.</returns>
        /// <exception cref="ArgumentException">The value was not recognized as a valid T.</exception>
        public static T ArgumentFromString<T>(string argName, string value)
        {
            try
            {
                return FromString<T>(value);
            }
            catch (Exception)
            {
                throw new ArgumentException("Failed to convert value for argument '" + argName + "'. The value '" + value + "' was not recognized as a valid '" + typeof(T).Name + "'", argName);
            }
        }

        /// <summary>Converts a string to the given type typeparam <typeparamref name="T"/> (including Nullable&lt;T&gt; and Opt&lt;T&gt;).</summary>
        /// <typeparam name="T">Type to convert to.</typeparam>
        /// <remarks>
        /// This is the generic version of FromString(string, Type).
        /// </remarks>
        /// <param name="value">String value to be converted.</param>
        /// <exception cref="System.ArgumentNullException">When targetType is a value type.</exception>
        /// <exception cref="System.FormatException">If the specified value cannot be converted to the targetType.</exception>
        public static T FromString<T>(string value)
        {
            return (T) FromString(value, typeof(T));
        }

        /// <summary>Returns the .NET default value for the given type.</summary>
        /// <param name="targetType">The desired type.</param>
        /// <exception cref="System.ArgumentNullException">When targetType is null.</exception>
        /// <returns></returns>
        public static object GetDefaultValue(Type targetType)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException("targetType");
            }
            if (targetType == typeof(DateTime))
            {
                return new DateTime(2007, 09, 03);
            }
            if (targetType.IsValueType) // includes structs and enumeration types
            {
                return Activator.CreateInstance(targetType);
            }
            if (targetType == typeof(string))
            {
                return string.Empty;
            }
            // try to create default instance by using default constructor (or straight initialization with 0 if supported)
            try
            {
                return FromString(ToString(Activator.CreateInstance(targetType)), targetType);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>Attempts to convert a string to the given type typeparam <typeparamref name="T"/> (including Nullable&lt;T&gt; and Opt&lt;T&gt;).</summary>
        /// <typeparam name="T">Type to convert to.</typeparam>
        /// <remarks>
        /// This is the generic version of TryFromString(string, Type, out object).
        /// </remarks>
        /// <param name="value">String value to be converted.</param>
        /// <param name="result">Receives value when the string could be successfully converted.</param>
        /// <exception cref="System.ArgumentNullException">When targetType is a value type.</exception>        
        public static bool TryFromString<T>(string value, out object result)
        {
            return TryFromString(value, typeof(T), out result);
        }

        /// <summary>Attempts to convert a string to another type by using FromString().</summary>
        /// <remarks>
        /// This method may still throw an exception, when calling the corresponding FromString() has thrown an exception which is not a FormatException, which is caught.
        /// </remarks>
        /// <param name="value">String value to be converted.</param>
        /// <param name="targetType">The .NET type to convert to.</param>
        /// <param name="result">Receives the converted value when the method returns true.</param>
        /// <exception cref="System.ArgumentNullException">When targetType is null.</exception>
        public static bool TryFromString(string value, Type targetType, out object result)
        {
            result = null;
            try
            {
                result = FromString(value, targetType);
                return true;
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (Exception)
            {
                return false;
            }
        }
       
       /// <summary>Converts a string to another type.</summary>
       /// <remarks>
       /// This method supports a wide array of parameters and will transparently convert the given STring according to the specified type:
       /// the result of GetDefaultValue (i.e. the zero representation for value types or null), if value is null and type is
       /// nullable (null for nullable value types) - any arguments passed as string are considered n/a and will be converted to the type's zero representation or null, if nullable;
       /// -System.Type (by resolving it using the TypeResolver)
       /// -int
       /// -uint
       /// -bool
       /// -string[]
       /// -unmanaged enumeration types (by parsing the value)
       /// -System.IntPtr
       /// -string
       /// -System.Guid
       /// -System.TimeSpan
       /// -System.Drawing.Size
       /// -System.Drawing.Rectangle
       /// -managed enumeration types (by parsing the value)
       /// -Imaging.FindOptions
       /// -ValidateOptions
       /// -ReportLevel
       /// -Imaging.Distance
       /// -System.Drawing.Bitmap, System.Drawing.Image and System.Drawing.Icon (converted using the default ImageConverter)
       /// -System.Guid
       /// -System.TimeSpan
       /// -Ranorex.Core.CaseInsensitiveString
       /// </remarks>
       /// <param name="value"></param>
       /// <param name="targetType"></param>
       /// <exception cref="System.ArgumentNullException">When targetType is null; or when value is null and type is a value type.</exception>
        /// <exception cref="System.FormatException">If the specified value cannot be converted to the targetType.</exception>
        /// <returns></returns>
        public static object FromString(string value, Type targetType)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException("targetType");
            }
            if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (value == null)
                {
                    return null;
                }
                targetType = targetType.GetGenericArguments()[0];
            }
            if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(Opt<>))
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return null;
                }
                var innerType = targetType.GetGenericArguments()[0];
                return Activator.CreateInstance(targetType, FromString(value, innerType));
            }
            if (value == null)
            {
                if (targetType.IsValueType)
                {
                    throw new ArgumentNullException("value");
                }
                return null;
            }
            try
            {
                if (targetType == typeof(Type))
                {
                    return CoreTypes.LoadType(value, false);
                }
                if (targetType == typeof(int)) 
                { 
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture); 
                }
                if (targetType == typeof(uint)) 
                { 
                    return Convert.ToUInt32(value, CultureInfo.InvariantCulture); 
                }
                if (targetType == typeof(bool)) 
                { 
                    return Convert.ToBoolean(value, CultureInfo.InvariantCulture); 
                }
                if (targetType == typeof(string[])) 
                {
                    return value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (targetType.IsEnum) 
                { 
                    return Enum.Parse(targetType, value, true); 
                }
                if (targetType == typeof(IntPtr))
                {
                    return new IntPtr(Int64.Parse(value, CultureInfo.InvariantCulture));
                }
                if (targetType == stringType) 
                {
                    return value; 
                }
                if (targetType == typeof (Guid))
                {
                    return new Guid(value);
                }
                if (targetType == typeof (TimeSpan))
                {
                    return TimeSpan.Parse(value);
                }
                if (targetType == typeof(Size))
                {
                   return SizeConverter.ConvertFromInvariantString(value); 
                }
                if (targetType == typeof(Rectangle))
                {
                    var tokens = StringTools2.SplitAndRemoveNominations(value, new[] { ',' });
                    if (tokens.Length != 4) { throw new FormatException("String was not recognized as a valid Rectangle."); }
                    try
                    {
                        return new Rectangle(FromString<int>(tokens[0]), FromString<int>(tokens[1]),
                                             FromString<int>(tokens[2]), FromString<int>(tokens[3]));
                    }
                    catch (Exception ex)
                    {
                        throw new FormatException("String was not recognized as a valid Rectangle.", ex);
                    }
                }
                if (CoreTypes.IsCompressedImage(targetType))
                {
                    return new CoreTypes.CompressedImageObject(value).Inst;
                }
                if (CoreTypes.IsDuration(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (CoreTypes.IsLocation(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (CoreTypes.IsGestureDirection(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (CoreTypes.IsImagingFindOptions(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (CoreTypes.IsValidateOptions(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (CoreTypes.IsReportLevel(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (CoreTypes.IsDistance(targetType))
                {
                    return CoreTypes.Parse(targetType, value);
                }
                if (targetType == typeof(Bitmap) || targetType == typeof(Image) || targetType == typeof(Icon))
                {
                    try
                    {
                        var bytes = Convert.FromBase64String(value);

                        Bitmap img;
                        if (CoreTypes.CompressedImageObject.IsPng(bytes))
                        {
                            img = new CoreTypes.CompressedImageObject(bytes).Image;

                            if (targetType == typeof(Icon))
                            {
                                var hicon = img.GetHicon();
                                var icon = (Icon)Icon.FromHandle(hicon).Clone();
                                NativeMethods.DestroyIcon(hicon);
                                return icon;
                            }
                            return img;
                        }

                        object obj = null;
                        TryDeserializeFromBytes(bytes, targetType, out obj);
                        //Deserialize may convert well to Icon type 
                        return obj;
                    }
                    catch (Exception ex)
                    {
                        CoreTypes.TryThrowRxException("Error while converting icon data from base64", ex);
                    }
                }
                if (targetType == typeof(CaseInsensitiveString))
                {
                    return new CaseInsensitiveString(value);
                }
                {
                    ValueFromStringDelegate custom = null;
                    if (customFromConverters.TryGetValue(targetType, out custom))
                    {
                        return custom(value);
                    }
                    try
                    {
                        return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
                    }
                    catch (InvalidCastException)
                    {
                        if (value.Trim() == string.Empty) { throw new FormatException("String was not recognized as a valid " + targetType.Name + "."); }

                        try
                        {
                            var converter = TypeDescriptor.GetConverter(targetType);
                            if (converter.CanConvertFrom(stringType)) //if the converter does not support converting FROM a string it will try to find a public constructor with a single string argument
                            {
                                return converter.ConvertFromInvariantString(value);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(() => "Type converter error: " + ex);
                        }

                        object serializedValue;
                        if (!TryDeserializeFromBase64(value, targetType, out serializedValue))
                        {
                            CoreTypes.TryThrowRxException("Failed to convert string value '" + value + "' to type '" + targetType + "'.", null);
                        }
                        return serializedValue;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                if (ex is ArgumentNullException) {throw;}
                throw new FormatException("String was not recognized as a valid " + targetType.Name + ".", ex);
            }
        }


        /// <summary>Converts a value to its string representation with a friendly format, if possible (e.g. Color.ToString() wouldn't return a parseable representation). If the type is not explicitly supported as friendly string representation, the invariant string representation is returned.</summary>
        /// <param name="value">Value to be converted.</param>
        public static string ToFriendlyString(object value)
        {
            bool onlySimpleToString;
            return ToFriendlyString(value, out onlySimpleToString);
        }

        /// <summary>Returns the string representation a of the default instance of a type.</summary>
        /// <param name="targetType">The desired type.</param>
        /// <exception cref="System.ArgumentNullException">When targetType is null.</exception>
        public static string ToDefaultString(Type targetType)
        {
            return ToDefaultString(targetType, "r");
        }

        public static string ToDefaultString(Type targetType, string defaultFormat)
        {
            object value = GetDefaultValue(targetType);
            if (value != null)
            {
                return ToString(value, defaultFormat);
            }
            return null;
        }

        /// <summary>Converts a value to its string representation parseable by ValueConverter.FromString</summary>
        /// <param name="value">Value to be converted.</param>
        public static string ToString(object value)
        {
            if (value == null)
            {
                return null;
            }
            var type = value.GetType();
            if (typeof(Type).IsAssignableFrom(type))
            {
                return typeNameCache.GetOrAdd((Type)value, (typeValue) => TypeToString(typeValue));
            }

            if (CoreTypes.IsCompressedImage(type))
            {
                return new CoreTypes.CompressedImageObject(value).ToBase64String();
            }
            if (type == typeof(Icon))
            {
                using (var img = ((Icon)value).ToBitmap())
                {
                    return new CoreTypes.CompressedImageObject(img).ToBase64String();
                }
            }
            if (type == typeof(Bitmap) || type == typeof(Image))
            {
                return new CoreTypes.CompressedImageObject((Image)value).ToBase64String();
            }
            if (CoreTypes.IsDuration(type))
            {
                return ((IFormattable)value).ToString("r", CultureInfo.InvariantCulture);
            }

            {
                ValueToStringDelegate custom = null;
                if (customToConverters.TryGetValue(type, out custom))
                {
                    return custom(value);
                }
            }
            try
            {
                //Try to get the friendly/simple representation
                bool onlySimpleToString;
                var friendly = ToFriendlyString(value, out onlySimpleToString);
                
                if (onlySimpleToString)
                {
                    //Just using ToFriendlyString() may return a string which is not the best representation for a given type.
                    //Currently we will convert these types based on the converter for the type. 
                    //In .NET types can have a TypeConverter attribute associated with them, using this converter we get the string representation.
                    //The worst we can do is try to serialize.  
                    var converter = TypeDescriptor.GetConverter(type);
                    //If the type supports 2 way conversion use the converter.
                    if (converter.CanConvertTo(stringType) && converter.CanConvertFrom(stringType))
                    {
                        friendly = TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
                    }
                    else//type does not support 2 way conversion, fallback to serialization.
                    {
                        string serializedValue;
                        if (TrySerializeToBase64(value, out serializedValue))
                        {
                            friendly = serializedValue;
                        }
                    }
                }

                return friendly;
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to convert value to string. " + ex);
            }
            return null;
        }


        /// <summary>Converts a value to its string representation parseable by ValueConverter.FromString</summary>
        /// <param name="value">Value to be converted.</param>
        /// <param name="defaultFormat">The format in which float types should be converted if no explicit format is supplied.</param>
        internal static string ToString(object value, string defaultFormat)
        {
            if (value == null)
            {
                return null;
            }
            var type = value.GetType();
            if (type == typeof(float) || type == typeof(double) || CoreTypes.IsReportLevel(type) || type == typeof(DateTime))
            {
                bool onlySimpleToString;
                return ToFriendlyString(value, out onlySimpleToString, defaultFormat);
            }
            return ToString(value);
        }

        private static string TypeToString(Type typeValue)
        {
            var assemblyName = typeValue.Assembly.GetName();
            
            TypeAssemblyQualifiedName typeName = null;
            if (TypeAssemblyQualifiedName.IsSupportedAssemblyQualifiedName(typeValue.AssemblyQualifiedName))
            {
                typeName = TypeAssemblyQualifiedName.FromString(typeValue.AssemblyQualifiedName);
            }
            if (typeName != null && CoreTypes.IsRanorexType(typeName))         
            {
                return typeName.WithoutVersionAndPublicKey().AssemblyQualifiedName;
            }
            if (assemblyName.Name == "mscorlib")
            {
                return typeValue.FullName;
            }
            if (typeValue.FullName.StartsWith("System"))
            {
                var att = (AssemblyProductAttribute)typeValue.Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0];
                return att.Product == "Microsoft® .NET Framework" && typeName != null
                    ? typeName.WithoutVersion().AssemblyQualifiedName
                    : typeValue.AssemblyQualifiedName;
            }
            return typeValue.AssemblyQualifiedName;
        }


        private static string ToFriendlyString(object value, out bool onlySimpleToString, string defaultFormat = "r")
        {
            onlySimpleToString = false;
            if (value == null)
            {
                return null;
            }
            var type = value.GetType();
            if (type == stringType)
            {
                return value as string;
            }
            if (type == typeof(IntPtr))
            {
                return ((IntPtr)value).ToInt64().ToString(CultureInfo.InvariantCulture);
            }
            if (type == typeof(string[]))
            {
                var strArray = (string[])value;
                var sb = new StringBuilder();
                for (int i = 0; i < strArray.Length; i++)
                {
                    sb.Append(strArray[i]);
                    sb.Append(";");
                }
                return sb.ToString();
            }
            if (type == typeof(Rectangle))
            {
                var rect = (Rectangle)value;
                return rect.X + "," + rect.Y + "," + rect.Width + "," + rect.Height;
            }
            if (CoreTypes.IsImagingFindOptions(type))
            {
                return CoreTypes.ImagingFindOptionsToString("s", CultureInfo.InvariantCulture, value);
            }                          
            if (CoreTypes.IsValidateOptions(type))
            {
                return value.ToString();
            }
            try
            {
                var formatValue = value as IFormattable;
                if (formatValue != null)
                {
                    string usedFormat;
                    if (type == typeof(float) || type == typeof(double) || CoreTypes.IsReportLevel(type))
                    {
                        usedFormat = defaultFormat;
                    }
                    else if (CoreTypes.IsDuration(type))
                    {
                        usedFormat = "g";
                    }
                    else if (type == typeof(System.DateTime))
                    {
			if (defaultFormat == "r")
			{
			    usedFormat = "o";
			}
			else
			{
			    usedFormat = defaultFormat;
			}
                    }
                    else
                    {
                        usedFormat = null;
                    }
                    return formatValue.ToString(usedFormat, CultureInfo.InvariantCulture);
                }
                onlySimpleToString = !(value is IConvertible) && !(value is CaseInsensitiveString);
                return value.ToString();
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to convert value to friendly string. " + ex);
            }
            return null;
        }  


        private static bool TrySerializeToBase64(object value, out string serializedValue)
        {
            try
            {
                var serializer = new BinaryFormatter();
                using (var memoryStream = new MemoryStream())
                {
                    serializer.Serialize(memoryStream, value);
                    serializedValue = Convert.ToBase64String(memoryStream.ToArray(), Base64FormattingOptions.InsertLineBreaks); //InsertLineBreaks = 78 chars per line (56 per line in Base-64)
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "TrySerializeToBase64 failed. " + ex);
                serializedValue = null;
                return false;
            }
        }

        private static bool TryDeserializeFromBytes(byte[] data, Type targetType, out object value)
        {
            if (data == null)
            {
                value = null;
                return true;
            }
            try
            {
                var formatter = new BinaryFormatter { Binder = new TargetTypeSerializationBinder(targetType) };
                using (var ms = new MemoryStream(data))
                {
                    value = formatter.Deserialize(ms);
                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "TryDeserializeFromBytes failed. " + ex);
                value = null;
                return false;
            }
        }

        private static bool TryDeserializeFromBase64(string serializedValue, Type targetType, out object value)
        {
            if (string.IsNullOrEmpty(serializedValue))
            {
                value = null;
                return true; //well, the null value has been deserialized successfully...
            }
            try
            {
                return TryDeserializeFromBytes(Convert.FromBase64String(serializedValue), targetType, out value);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "TryDeserializeFromBase64 failed. " + ex);
                value = null;
                return false;
            }
        }
        
    }
}
