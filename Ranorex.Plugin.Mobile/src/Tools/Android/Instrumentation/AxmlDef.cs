/*
 * Holds the binary XML layout that the decoder reads: chunk type codes, the 8-byte chunk header,
 * and the typed attribute value record. It also converts typed values to text and back:
 * ResourceValueToString produces strings that AxmlEncodeAttributeType can parse into a type and
 * data word again. The length helpers read and write string pool length prefixes for both UTF-8
 * and UTF-16 pools.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
  /// <summary>
  /// Stucture used binary AndroidMnifest.xml File 
  /// </summary>
  internal class AxmlDef
  {
    /// <summary>
    /// Matches the 8 bytes that getHeader and peekHeader consume.
    /// </summary>
    internal const int XML_HEADER_STRUCT_SIZE = 8;
    /// <summary>
    /// All-ones marks an absent string index, such as no comment, no namespace or no raw attribute
    /// string.
    /// </summary>
    internal const uint XML_CHUNK_VALUE_EMPTY = 0xffffffff;
    internal const ushort RES_STRING_POOL_TYPE = (ushort)AxmlChunkType.stringPool;
    internal const ushort RES_XML_TYPE = (ushort)AxmlChunkType.xml;
    internal const ushort RES_XML_START_NAMESPACE_TYPE = (ushort)AxmlChunkType.xmlStartNamespace;
    internal const ushort RES_XML_END_NAMESPACE_TYPE = (ushort)AxmlChunkType.xmlEndNamespace;
    internal const ushort RES_XML_START_ELEMENT_TYPE = (ushort)AxmlChunkType.xmlStartElement;
    internal const ushort RES_XML_END_ELEMENT_TYPE = (ushort)AxmlChunkType.xmlEndElement;
    internal const ushort RES_XML_CDATA_TYPE = (ushort)AxmlChunkType.xmlCdata;
    internal const ushort RES_XML_RESOURCE_MAP_TYPE = (ushort)AxmlChunkType.xmlResourceMap;
    /// <summary>
    /// Equals 0x100, the same bit the decoder tests in the string pool flags.
    /// </summary>
    internal const uint UTF8_FLAG = 1 << 8;
    internal const byte TYPE_STRING = (byte)AxmlResourceValue.AxmlResourceValueType.TYPE_STRING;

    internal enum AxmlChunkType
    {
      empty = 0x0000,
      stringPool = 0x0001,
      table = 0x0002,
      xml = 0x0003,

      /// <summary>
      /// Shares 0x0100 with xmlStartNamespace; the decoder's switch uses this name.
      /// </summary>
      xmlFirstChunk = 0x0100,
      xmlStartNamespace = 0x0100,
      xmlEndNamespace = 0x0101,
      xmlStartElement = 0x0102,
      xmlEndElement = 0x0103,
      xmlCdata = 0x0104,
      xmlLastChunk = 0x017f,

      xmlResourceMap = 0x0180,

      tablePackage = 0x0200,
      tableType = 0x0201,
      tableTypeSpec = 0x0202,
      tableLibrary = 0x0203
    }

    /// <summary>
    /// Field order matches the little-endian read order: 2-byte type, 2-byte header size, 4-byte
    /// total chunk size.
    /// </summary>
    internal struct AxmlChunkHeader
    {
      internal ushort type;
      internal ushort headerSize;
      internal uint size;
    }

    /// <summary>
    /// 8-byte typed value, read in this order by getResourceValue.
    /// </summary>
    internal struct AxmlResourceValue
    {
      internal ushort size;
      internal byte res0;
      internal byte data_type;
      internal uint data;

      internal enum AxmlResourceValueType
      {
        TYPE_NULL = 0x00,
        TYPE_REFERENCE = 0x01,
        TYPE_ATTRIBUTE = 0x02,
        TYPE_STRING = 0x03,
        TYPE_FLOAT = 0x04,
        TYPE_DIMENSION = 0x05,
        TYPE_FRACTION = 0x06,
        /// <summary>
        /// Has the same value 0x1f as TYPE_LAST_COLOR_INT and TYPE_INT_COLOR_RGB4.
        /// </summary>
        TYPE_LAST_INT = 0x1f,
        TYPE_DYNAMIC_REFERENCE = 0x07,
        TYPE_DYNAMIC_ATTRIBUTE = 0x08,

        TYPE_FIRST_INT = 0x10,
        TYPE_INT_DEC = 0x10,
        TYPE_INT_HEX = 0x11,
        TYPE_INT_BOOLEAN = 0x12,

        TYPE_FIRST_COLOR_INT = 0x1c,
        TYPE_INT_COLOR_ARGB8 = 0x1c,
        TYPE_INT_COLOR_RGB8 = 0x1d,
        TYPE_INT_COLOR_ARGB4 = 0x1e,
        TYPE_INT_COLOR_RGB4 = 0x1f,
        TYPE_LAST_COLOR_INT = 0x1f
      }
    }

    /// <summary>
    /// Formats the value by type code. Types without a case of their own use a "{TYPE:dd}" form
    /// that AxmlEncodeOtherType can read back.
    /// </summary>
    internal static string ResourceValueToString(AxmlResourceValue res_value)
    {
      var sb = new StringBuilder(32);
      switch (res_value.data_type)
      {
        case 0x00:
          sb.Append("null");
          break;
        case 0x01:
          // Eight uppercase hex digits give a 9-character string, the length
          // AxmlEncodeAttributeType expects. For example, 0xABCD gives "@0000ABCD".
          sb.Append("@" + (res_value.data).ToString("X8")); // @{data}
          break;
        case 0x10:
          // Reinterprets the bits as signed, so 0xFFFFFFFF prints as -1.
          var num = unchecked((int) res_value.data);
          sb.Append(num);
          break;
        case 0x11:
          // Lowercase and unpadded: 255 gives "0xff".
          sb.Append("0x" + (res_value.data).ToString("x")); // 0x{data}
          break;
        case 0x12:
          sb.Append((res_value.data == 0) ? "false" : "true");
          break;
        default:
          // Type as two decimal digits and data as 8 hex digits: type 5 with data 0x1234 gives
          // "{TYPE:05}00001234".
          sb.Append("{TYPE:" + (res_value.data_type).ToString("d2") + "}" + (res_value.data).ToString("x8"));
          break;
      }
      return sb.ToString();
    }

    /// <summary>
    /// Parses the "{TYPE:dd}hex" form. Anything unparseable becomes a string type with the all-ones
    /// data marker.
    /// </summary>
    internal static void AxmlEncodeOtherType(string value, out byte type, out uint data)
    {
      if (value.StartsWith("{TYPE:") && value.Contains("}"))
      {
        string type_s = null;
        string data_s = null;
        try
        {
          // The type is taken from the two characters after "{TYPE:", and the data from everything
          // after the closing brace's position. A string too short for this leaves null, so the
          // TryParse calls below fail.
          type_s = value.Substring(6, 2);
          data_s = value.Substring(9);
        }
        catch (ArgumentOutOfRangeException)
        {
        } // try-catch

        uint type_i;
        // The type is read as decimal and must be in 0..31.
        if (uint.TryParse(type_s, NumberStyles.Integer, CultureInfo.InvariantCulture, out type_i) &&
            ((type_i <= 0x1f) && (type_i >= 0x00)))
        {
          type = (byte) type_i;
          uint data_i;
          if (uint.TryParse(data_s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out data_i))
          {
            data = data_i;
            return;
          }
        } // if
      } // if

      // no conversion
      type = 0x03;
      data = 0xffffffff;
    }

    internal static void AxmlEncodeAttributeType(string value, out byte type, out uint data)
    {
      // TYPE_NULL = 0x00
      if (value.ToUpper().Equals("NULL"))
      {
        type = 0x00;
        data = 0x00000000;
        return;
      }

      // TYPE_INT_BOOLEAN = 0x12
      bool b;
      if (bool.TryParse(value, out b))
      {
        type = 0x12;
        // true becomes all ones and false becomes zero; ResourceValueToString treats any nonzero
        // data as true.
        data = (uint) (b ? 0xFFFFFFFF : 0x00000000);
        return;
      }

      // TYPE_INT_HEX = 0x11
      uint hex;
      if (value.ToUpper().StartsWith("0X") &&
          uint.TryParse(value.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex))
      {
        type = 0x11;
        data = hex;
        return;
      }

      // TYPE_INT_DEC = 0x10
      int dec;
      if (int.TryParse(value, out dec))
      {
        type = 0x10;
        data = unchecked((uint) dec);
        return;
      }

      // TYPE_REFERENCE = 0x01
      if (value.StartsWith("@") && value.Length == 9)
      {
        type = 0x01;
        uint data32Bit;
        if (uint.TryParse(value.Remove(0, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out data32Bit))
        {
          data = data32Bit;
          return;
        }
      } // if

      // test for other type
      AxmlEncodeOtherType(value, out type, out data);
    }

    /// <summary>
    /// UTF-8 pool strings start with a character count, then a byte count, each 1 byte or 2 bytes
    /// when the high bit is set. The first count is skipped and the byte count returned: 0x05 0x05
    /// gives 5, and a second count of 0x81 0x02 gives (1 &lt;&lt; 8) + 2 = 258.
    /// </summary>
    internal static int Uint8DecodeLength(byte[] inBytes, ref uint position)
    {
      int len = inBytes[position++];
      if ((len & 0x80) != 0)
      {
        position += 1;
      }
      len = inBytes[position++];
      if ((len & 0x80) != 0)
      {
        len = ((len & 0x7f) << 8) + inBytes[position++];
      }
      return len;
    }

    /// <summary>
    /// Writes the same value as both counts: 5 gives {5, 5}, and 300 (0x12C) gives {0x81, 0x2C,
    /// 0x81, 0x2C}. Returns the number of bytes filled.
    /// </summary>
    internal static int Uint8EncodeLength(out byte[] outBytes, uint size)
    {
      const int outBytesMin = 2;
      var outBytesCurr = outBytesMin;

      if (size > 0x7f)
      {
        outBytes = new byte[4];
        outBytes[3] = (byte) (size & 0x000000ff);
        outBytes[2] = (byte) (((size & 0x0000ff00) >> 8) | 0x00000080);
        outBytes[1] = (byte) (size & 0x000000ff);
        outBytes[0] = (byte) (((size & 0x0000ff00) >> 8) | 0x00000080);

        outBytesCurr = 4;
      } // if
      else
      {
        outBytes = new byte[2];
        outBytes[1] = (byte) (size & 0x000000ff);
        outBytes[0] = (byte) (size & 0x000000ff);
      } // else

      return outBytesCurr;
    }

    /// <summary>
    /// Reads a little-endian 16-bit length: 0x05 0x00 gives 5. When its top bit is set, two more
    /// bytes are read and combined into the result.
    /// </summary>
    internal static int Uint16DecodeLength(byte[] inBytes, ref uint position)
    {
      var len = inBytes[position++] | (inBytes[position++] << 8);
      if ((len & 0x8000) == 0x8000)
      {
        len |= ((len & 0x7FFF) << 16) | inBytes[position++] | (inBytes[position++] << 8);
      }
      return len;
    }

    /// <summary>
    /// Returns 2 for sizes up to 0x7FFF. In that case BitConverter gives a 4-byte array whose first
    /// two bytes hold the little-endian length, so only those 2 bytes are meant to be used. Larger
    /// sizes fill all 4 bytes with the high-bit flag in byte 1.
    /// </summary>
    internal static int Uint16EncodeLength(out byte[] outBytes, uint size)
    {
      const int outBytesMin = 2;
      var outBytesCurr = outBytesMin;

      if (size > 0x7FFF)
      {
        outBytes = new byte[4];
        outBytes[0] = (byte) ((size & 0x00FF0000) >> 16);
        outBytes[1] = (byte) (((size & 0xFF000000) >> 24) | 0x00000080);
        outBytes[2] = (byte) (size & 0x000000ff);
        outBytes[3] = (byte) ((size & 0x0000FF00) >> 8);
        outBytesCurr = 4;
      } // if
      else
      {
        outBytes = BitConverter.GetBytes(size);
      } // else

      return outBytesCurr;
    }
  }
}
