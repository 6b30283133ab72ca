/*
 * Turns an Android binary XML manifest (or a plain-text one) into an XmlDocument, and can write
 * such a document back out as indented text. BinaryDecode walks the outer chunk one inner chunk at
 * a time, peeking each header and sending the chunk to a parser for its type. The string pool and
 * resource map chunks fill shared arrays that later chunks look up by index, so they must be
 * parsed before any element that uses them. Namespace chunks feed a scope manager and a pending
 * list. Element chunks build the tree by moving xmlCurrentNode down on start and back up on end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using NLog;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
  /// <summary>
  /// Decodes binary encoded AndroidManifest.xml to text
  /// </summary>
  internal class AxmlDecode
  {
    /// <summary>
    /// Pretty AndroidManifest.xml writer
    /// </summary>
    /// <param name="doc">Valid XmlDocument</param>
    /// <param name="filename">Destination file</param>
    public static void WriteXml(XmlDocument doc, string filename)
    {
      // Each attribute goes on its own indented line, and the UTF-8 encoding is written without a
      // byte-order mark.
      var settings = new XmlWriterSettings()
      {Indent = true, NewLineOnAttributes = true, Encoding = new System.Text.UTF8Encoding(false)};
      var writer = XmlWriter.Create(filename, settings);
      doc.WriteContentTo(writer);
      writer.Flush();
      Console.WriteLine();
    }

    private readonly Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// One document per instance: TextDecode and BinaryDecode both fill this same object, and
    /// AxmlGetXmlDoc returns it.
    /// </summary>
    private readonly XmlDocument androidManifest;
    /// <summary>
    /// Resource ids from the resource map chunk; entry i belongs to string pool index i and names
    /// an attribute whose pool string is empty.
    /// </summary>
    private UInt32[] xmlAttributeResourceId;
    /// <summary>
    /// Decoded string pool; elements, attributes, namespaces, comments and text all refer to their
    /// strings by index into this array.
    /// </summary>
    private string[] xmlStrings;
    /// <summary>
    /// Tracks which namespace prefixes are in scope, so attribute namespace indexes can be turned
    /// back into prefixes.
    /// </summary>
    private XmlNamespaceManager xmlManager;
    /// <summary>
    /// Element that new children are appended to; null means the next node goes directly under the
    /// document.
    /// </summary>
    private XmlLinkedNode xmlCurrentNode;
    /// <summary>
    /// xmlns declarations read since the last start element, waiting to be written as attributes on
    /// the next element.
    /// </summary>
    private IDictionary<string, string> namespacesToAdd;

    /// <summary>
    /// Initializes new instance of AxmlDecode object
    /// </summary>
    public AxmlDecode()
    {
      androidManifest = new XmlDocument();
      // Called before any decoding, since attribute names may later be resolved through
      // AndroidPublicResources.GetResourceString.
      AndroidPublicResources.InitAndroidResourcesXml();

      // Both flags are set again during decoding: AxmlReady at the end of a decode, the UTF-8 flag
      // from the string pool header.
      AxmlReady = false;
      AxmlStringsUtf8Encoding = false;
    } // AxmlDecode

    /// <summary>
    /// Debug level value (0 - none, 1 - info, 2 - trace, 3 - debug)
    /// </summary>
    public int AxmlDebugLevel { get; set; }

    /// <summary>
    /// Determines if axml file have utf-8 encoded strings
    /// </summary>
    internal bool AxmlStringsUtf8Encoding { get; set; }

    /// <summary>
    /// Determines if axml is decoded
    /// </summary>
    internal bool AxmlReady { get; set; }

    /// <summary>
    /// Xml document after decoding
    /// </summary>
    /// <returns>XmlDocument representation of AndroidManifest.xml</returns>
    public XmlDocument AxmlGetXmlDoc()
    {
      return androidManifest;
    } // axmlGetXml

    /// <summary>
    /// XmlDocument from text file
    /// </summary>
    /// <param name="inStream">text file as array of byte</param>
    /// <returns></returns>
    public XmlDocument TextDecode(byte[] inStream)
    {
      LogI("Axml decode: BinaryDecode: inStreamToRead = " + inStream.Length);

      Stream androidManifestMemStream = new MemoryStream(inStream);
      // With no resolver, XmlDocument does not fetch external DTDs or entities while loading.
      androidManifest.XmlResolver = null;
      androidManifest.Load(androidManifestMemStream);

      AxmlReady = true;
      LogI("Axml decode: BinaryDecode: finished properly");

      return androidManifest;
    } // textDecode

    /// <summary>
    /// Getting Xml Document from binary file
    /// </summary>
    /// <param name="inStream">binary file as array of byte</param>
    /// <returns>xml document from binary file</returns>
    /// <exception cref="Exception">Axml File have wrong size</exception>
    public XmlDocument BinaryDecode(byte[] inStream)
    {
      var inStreamToRead = (uint) inStream.Length;
      uint inStreamCurrPos = 0;
      LogI("Axml decode: BinaryDecode: inStreamToRead = " + inStreamToRead);

      if (inStreamToRead < 8) // 8 bytes is the minimum size of the main chunk header (type + headersize + chunksize)
      {
        throw new Exception("not a binary XML file");
      } // if

      // A new scope manager and pending list for each binary decode, so namespaces from an earlier
      // call do not carry over.
      var nt = new NameTable();
      xmlManager = new XmlNamespaceManager(nt);
      namespacesToAdd = new Dictionary<string, string>();

      // create Xml Delaration and attach to document
      var declaration = androidManifest.CreateXmlDeclaration("1.0", "utf-8", "no");
      // On a freshly constructed instance DocumentElement is null, so InsertBefore appends the
      // declaration and decoding starts at document level.
      xmlCurrentNode = androidManifest.DocumentElement;
      androidManifest.InsertBefore(declaration, xmlCurrentNode);

      // parse main chunk header
      AxmlDef.AxmlChunkHeader chunkHeader = getHeader(inStream, ref inStreamCurrPos);
      inStreamToRead -= 8;

      // The loop is bounded by the outer chunk's declared size, not by the array length; getHeader
      // has already moved the position past the first 8 bytes.
      while (inStreamCurrPos < chunkHeader.size)
      {
        LogS("--Axml decode: main loop: inStreamCurPos = " + inStreamCurrPos);

        // Peeking leaves inStreamCurrPos at the chunk start, so each parser gets the chunk's first
        // byte and skips the 8-byte header itself.
        AxmlDef.AxmlChunkHeader subHeader = peekHeader(inStream, inStreamCurrPos);
        switch ((AxmlDef.AxmlChunkType) subHeader.type)
        {
          case AxmlDef.AxmlChunkType.stringPool:
            parseStringPool(inStream, inStreamCurrPos);
            break;
          case AxmlDef.AxmlChunkType.xmlResourceMap:
            parseResourceMap(inStream, inStreamCurrPos);
            break;
          // xmlFirstChunk and xmlStartNamespace share the value 0x0100, so this case handles
          // start-namespace chunks.
          case AxmlDef.AxmlChunkType.xmlFirstChunk:
            parseStartNamespace(inStream, inStreamCurrPos);
            break;
          case AxmlDef.AxmlChunkType.xmlEndNamespace:
            parseEndNamespace(inStream, inStreamCurrPos);
            break;
          case AxmlDef.AxmlChunkType.xmlStartElement:
            parseXmlStartElement(inStream, inStreamCurrPos);
            break;
          case AxmlDef.AxmlChunkType.xmlEndElement:
            parseXmlEndElement(inStream, inStreamCurrPos);
            break;
          case AxmlDef.AxmlChunkType.xmlCdata:
            parseXmlCdata(inStream, inStreamCurrPos);
            break;
          default:
            // Any other type, including table chunks, stops decoding with an exception.
            throw new Exception("unknown chunk type 0x" + subHeader.type.ToString("X4"));
        }
        inStreamToRead -= subHeader.size;
        // Each chunk's declared size moves the position on. For example, a string pool chunk at
        // offset 8 with size 0x200 puts the next chunk at 0x208.
        inStreamCurrPos += subHeader.size;
      }

      AxmlReady = true;
      LogI("Axml decode: BinaryDecode: finished properly");

      return androidManifest;
    } // binaryDecode

    /// <summary>
    /// Gets chunk Header from inByte array
    /// </summary>
    /// <param name="inBytes">binary file as array of byte</param>
    /// <param name="position">position where header chunk starts</param>
    /// <returns>parsed header chunk</returns>
    private AxmlDef.AxmlChunkHeader getHeader(byte[] inBytes, ref uint position)
    {
      // Reads the 8-byte little-endian header (type, header size, total size) and moves the
      // caller's position past it.
      var header = new AxmlDef.AxmlChunkHeader
      {
        type = ConvertToUshort(inBytes, ref (position)),
        headerSize = ConvertToUshort(inBytes, ref (position)),
        size = ConvertToUint(inBytes, ref (position))
      };

      LogD("    Axml decode: getHeader: type = 0x" + header.type.ToString("X4") + "; header size = " + header.headerSize +
           "; size = " + header.size);
      return header;
    } // getHeader

    /// <summary>
    /// Gets chunk Header from inByte array
    /// </summary>
    /// <param name="inBytes">binary file as array of byte</param>
    /// <param name="position">position where header chunk starts</param>
    /// <returns>parsed header chunk</returns>
    private AxmlDef.AxmlChunkHeader peekHeader(byte[] inBytes, uint position)
    {
      // Same 8-byte read as getHeader, but on a copy of the position, so the caller's offset stays
      // at the header start.
      var header = new AxmlDef.AxmlChunkHeader
      {
        type = ConvertToUshort(inBytes, ref (position)),
        headerSize = ConvertToUshort(inBytes, ref (position)),
        size = ConvertToUint(inBytes, ref (position))
      };

      LogD("    Axml decode: peekHeader: type = 0x" + header.type.ToString("X4") + "; header size = " + header.headerSize +
           "; size = " + header.size);
      return header;
    } // peekHeader

    /// <summary>
    /// Decodes the string at currPos into xmlStrings[i]. The pool's UTF-8 flag decides whether the
    /// length prefix and the characters are read as UTF-8 bytes or as UTF-16 code units.
    /// </summary>
    private void getSingleString(byte[] inBytes, int i, uint currPos)
    {
      var sb = new StringBuilder();
      if (AxmlStringsUtf8Encoding)
      {
        // In UTF-8 pools the returned length counts bytes, not characters.
        var length = AxmlDef.Uint8DecodeLength(inBytes, ref (currPos));
        if (length != 0)
        {
          sb = new StringBuilder(length + 1);
          // One stateful decoder is fed one byte per call, so a multi-byte sequence comes out as
          // characters only after its last byte; up to two chars per call allows a surrogate pair.
          var decoder = Encoding.UTF8.GetDecoder();
          for (var j = 0; j < length; j++)
          {
            var bytes = new byte[1];
            bytes[0] = inBytes[currPos++];
            var chars = new char[2];
            var charCount = decoder.GetChars(bytes, 0, 1, chars, 0);
            sb.Append(chars, 0, charCount);
          } // for
          xmlStrings[i] = sb.ToString();
        }
        else
        {
          xmlStrings[i] = string.Empty;
        } // else
      }
      else
      {
        // In UTF-16 pools the length counts 2-byte code units, each decoded as little-endian
        // UTF-16.
        var length = AxmlDef.Uint16DecodeLength(inBytes, ref (currPos));
        if (length != 0)
        {
          sb = new StringBuilder(length + 1);
          for (var j = 0; j < length; j++)
          {
            var bytes = new byte[2];
            bytes[0] = inBytes[currPos++];
            bytes[1] = inBytes[currPos++];
            sb.Append(Encoding.Unicode.GetString(bytes));
          } // for
          xmlStrings[i] = sb.ToString();
        }
        else
        {
          xmlStrings[i] = string.Empty;
        } // else
      } // else
    } // getSingleString

    /// <summary>
    /// Reads the string pool header fields after the chunk header, then the offset table, then each
    /// string. The result replaces xmlStrings.
    /// </summary>
    private void parseStringPool(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseStringPool {");

      // The position is a local copy, so moving it here does not affect the main loop's offset.
      position += 8;
      //"Chunks always begin with a ChunkHeader, so after the 8 byte header:

      var string_count = ConvertToUint(inBytes, ref position);
      LogD("    string_count = " + string_count);

      var style_count = ConvertToUint(inBytes, ref position);
      LogD("    style_count = " + style_count);

      var flags = ConvertToUint(inBytes, ref position);
      LogD("    flags = 0x" + flags.ToString("X4"));

      // Bit 0x100 of the flags marks a UTF-8 pool; getSingleString reads this property for every
      // string after it.
      AxmlStringsUtf8Encoding = ((flags) & (0x00000100)) == 0x00000100;
      LogD("    utf8_flag = " + AxmlStringsUtf8Encoding);

      var strings_start = ConvertToUint(inBytes, ref position);
      LogD("    strings_start = " + strings_start);
      var styles_start = ConvertToUint(inBytes, ref position);
      LogD("    styles_start = " + styles_start);

      // A pool that declares any styles is rejected with an exception.
      if (style_count != 0)
      {
        throw new Exception("ERROR: styles in binary AndroidManifest.xml are not supported.");
      } // if

      // One 4-byte offset per string follows the header fields directly.
      var stringOffsets = new UInt32[(int) string_count];
      for (uint i = 0; i < string_count; i++)
      {
        stringOffsets[i] = ConvertToUint(inBytes, ref position);
      } // for

      xmlStrings = new string[(int) string_count];
      var stringsIndex = 0;
      foreach (var stringOffset in stringOffsets)
      {
        // String data is taken to start right after the offset table; strings_start is only
        // logged. An offset of 12 puts that string 12 bytes past the end of the table.
        var currPos = position + stringOffset;
        getSingleString(inBytes, stringsIndex, currPos);
        LogD("    STRING[" + stringsIndex + "] = " + xmlStrings[stringsIndex]);
        stringsIndex++;
      } // foreach

      LogD("  }");
    } // parseStringPool

    /// <summary>
    /// Fills xmlAttributeResourceId with 4-byte ids that follow the 8-byte header.
    /// </summary>
    private void parseResourceMap(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseResourceMap {");
      var header = getHeader(inBytes, ref position);
      // The count comes from the chunk size: a 40-byte chunk gives (40 - 8) / 4 = 8 ids.
      var n = ((header.size) - 8) / 4;
      xmlAttributeResourceId = new uint[n];
      LogD("    xmlAttributeResourceId n = " + n);

      for (uint i = 0; i < n; i++)
      {
        var name = ConvertToUint(inBytes, ref position);
        xmlAttributeResourceId[i] = name;
        LogD("    n[" + i + "] = 0x" + name.ToString("X8") + ", '" + AndroidPublicResources.GetResourceString(name) + "'");
      }
      LogD("  }");
    } // parseResourceMap

    /// <summary>
    /// Body after the header: line number, comment index, prefix index, URI index, each 4 bytes.
    /// </summary>
    private void parseStartNamespace(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseStartNamespace {");

      position += 8;
      //"Chunks always begin with a ChunkHeader, so after the 8 byte header:
      var line_num = ConvertToUint(inBytes, ref position);
      LogD("    line_num = " + line_num);

      var comment = ConvertToUint(inBytes, ref position);
      LogD("    comment = " + comment);
      parseXmlComment(comment);

      var prefix = ConvertToUint(inBytes, ref position);
      LogD("    prefix = " + prefix + ", '" + xmlStrings[prefix] + "'");
      var uri = ConvertToUint(inBytes, ref position);
      LogD("    uri = " + uri + ", '" + xmlStrings[uri] + "'");

      // The prefix goes into scope for attribute lookups, and is also queued so the next element
      // gets an xmlns attribute for it. Dictionary.Add throws if the same prefix is queued twice
      // before an element starts.
      xmlManager.AddNamespace(xmlStrings[prefix], xmlStrings[uri]);
      namespacesToAdd.Add(xmlStrings[prefix], xmlStrings[uri]);

      LogD("  }");
    } // parseStartNamespace

    /// <summary>
    /// Same layout as the start-namespace chunk.
    /// </summary>
    private void parseEndNamespace(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseEndNamespace {");

      position += 8;
      //"Chunks always begin with a ChunkHeader, so after the 8 byte header:

      var line_num = ConvertToUint(inBytes, ref position);
      LogD("    line_num = " + line_num);
      var comment = ConvertToUint(inBytes, ref position);

      LogD("    comment = " + comment);
      parseXmlComment(comment);

      var prefix = ConvertToUint(inBytes, ref position);
      LogD("    prefix = " + prefix + ", '" + xmlStrings[prefix] + "'");
      var uri = ConvertToUint(inBytes, ref position);
      LogD("    uri = " + uri + ", '" + xmlStrings[uri] + "'");

      // This only leaves the scope manager; a declaration still pending in namespacesToAdd is not
      // removed.
      xmlManager.RemoveNamespace(xmlStrings[prefix], xmlStrings[uri]);

      LogD("  }");
    } // parseEndNamespace

    /// <summary>
    /// Writes every pending declaration onto node as an xmlns:prefix attribute. For example, prefix
    /// "android" gives an attribute named xmlns:android with the URI as value.
    /// </summary>
    private void addNamespaceAttribute(XmlNode node)
    {
      if (namespacesToAdd.Count > 0) // this is really ugly, but .NET XML document namespace management falls apart
      {
        foreach (var item in namespacesToAdd)
        {
          LogI("      new attr name = xmlns:" + item.Key + ", value = " + item.Value);
          var temp = androidManifest.CreateAttribute("xmlns:" + item.Key);
          temp.Value = item.Value;
          node.Attributes.Append(temp);
        } // foreach
        // Clearing here means only the first element after a namespace chunk gets the
        // declarations.
        namespacesToAdd.Clear();
      } // if
    } // addNamespaceAttribute

    /// <summary>
    /// Adds node under the current element, or under the document when decoding is at the top
    /// level.
    /// </summary>
    private void addNewNode(XmlNode node)
    {
      if (xmlCurrentNode == null) // pridat do root dokumentu
      {
        androidManifest.AppendChild(node);
      }
      else
      {
        xmlCurrentNode.AppendChild(node);
      }
    } // addNewNode

    /// <summary>
    /// Builds the attribute's qualified name from its namespace index and name index.
    /// </summary>
    private string parseAtrributeName(uint ns, uint name)
    {
      var nodeAttributeName = new StringBuilder(64);

      if (ns != AxmlDef.XML_CHUNK_VALUE_EMPTY)
      {
        // The prefix is found by matching the namespace string against the in-scope URIs; with no
        // match the name is left without a prefix.
        var prefix = LookupPrefix(ns);
        if (prefix != null)
        {
          nodeAttributeName.Append(prefix);
          nodeAttributeName.Append(":");
        } // if
      } // if

      // An empty pool string means the name must come from the resource id at the same index.
      if (string.IsNullOrEmpty(xmlStrings[name]))
      {
        // Indexes past the end of the resource map cannot be resolved and raise an exception. For
        // example, index 9 fails against an 8-entry map.
        if (name >= xmlAttributeResourceId.Length)
        {
          throw new Exception("undefined attr name 0x" + name.ToString("X4") + ".");
        }
        nodeAttributeName.Append(AndroidPublicResources.GetResourceString(xmlAttributeResourceId[name]));
      }
      else
      {
        nodeAttributeName.Append(xmlStrings[name]);
      } // else

      return nodeAttributeName.ToString();
    } // parseAtrributeName

    /// <summary>
    /// Reads one start-element chunk, creates the element with its namespace declarations and
    /// attributes, appends it, and makes it the current node so later chunks nest inside it.
    /// </summary>
    private void parseXmlStartElement(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseXmlStartElement {");

      position += 8;
      //"Chunks always begin with a ChunkHeader, so after the 8 byte header:
      var line_num = ConvertToUint(inBytes, ref position);
      LogD("    line_num = " + line_num);

      var comment = ConvertToUint(inBytes, ref position);
      LogD("    comment = " + comment);
      parseXmlComment(comment);

      // XMLNode
      var ns = ConvertToUint(inBytes, ref position);
      LogD("    ns = " + ns);
      var name = ConvertToUint(inBytes, ref position);
      LogD("    name = " + name + " '" + xmlStrings[name] + "'");

      // node attribute extended (20 byte)
      var attribute_size = ConvertToUshort(inBytes, ref position);
      LogD("    attribute_size = " + attribute_size);
      var attribute_size2 = ConvertToUshort(inBytes, ref position);
      LogD("    attribute_size = " + attribute_size2);
      var attribute_count = ConvertToUshort(inBytes, ref position);
      LogD("    attribute_count = " + attribute_count);
      var id_index = ConvertToUshort(inBytes, ref position);
      LogD("    id_index = " + id_index);
      var class_index = ConvertToUshort(inBytes, ref position);
      LogD("    class_index = " + class_index);
      var style_index = ConvertToUshort(inBytes, ref position);
      LogD("    style_index = " + style_index);

      // parsing node element and adding to XML
      var xmlNode = androidManifest.CreateElement(xmlStrings[name]);
      LogI("  new xml element = " + xmlStrings[name]);

      // adding namespace attributes in current node
      addNamespaceAttribute(xmlNode);

      // adding node attributes
      for (var i = 0; i < attribute_count; i++)
      {
        // Each attribute takes 20 bytes: namespace, name and raw-string indexes (4 bytes each),
        // then an 8-byte typed value.
        var attr_ns = ConvertToUint(inBytes, ref position);
        LogD("      attr_ns = " + attr_ns);
        var attr_name = ConvertToUint(inBytes, ref position);
        LogD("      attr_name = " + attr_name + " '" + xmlStrings[attr_name] + "'");
        var attr_raw_val = ConvertToUint(inBytes, ref position);
        LogD("      attr_raw_val = " + attr_raw_val);

        // The typed value is always read so the position advances, even when the raw string is
        // used instead.
        var resourceValue = getResourceValue(inBytes, ref position);
        var nodeAttributeName = parseAtrributeName(attr_ns, attr_name);
        var nodeAttributeValue = new StringBuilder(64);

        // A raw string index takes priority; only the all-ones marker makes the typed value text
        // form be used.
        if (attr_raw_val != AxmlDef.XML_CHUNK_VALUE_EMPTY)
        {
          nodeAttributeValue.Append(xmlStrings[attr_raw_val]);
        }
        else
        {
          nodeAttributeValue.Append(AxmlDef.ResourceValueToString(resourceValue));
        } // else
        LogI("      new attr name = " + nodeAttributeName + ", value = " + nodeAttributeValue);

        // A real namespace index gives a namespaced attribute; the all-ones marker is never below
        // the array length, so it creates a plain attribute.
        var attr = (attr_ns < xmlStrings.Length)
          ? androidManifest.CreateAttribute(nodeAttributeName, xmlStrings[attr_ns])
          : androidManifest.CreateAttribute(nodeAttributeName);
        attr.Value = nodeAttributeValue.ToString();
        xmlNode.Attributes.Append(attr);
      }

      // The order matters: the element is appended under the old current node before it becomes
      // the new current node.
      addNewNode(xmlNode);
      xmlCurrentNode = xmlNode;
      LogD("  }");
    } // parseXmlStartElement

    /// <summary>
    /// Reads the 8-byte typed value (size, reserved byte, type byte, data) and moves position past
    /// it.
    /// </summary>
    private AxmlDef.AxmlResourceValue getResourceValue(byte[] inBytes, ref uint position)
    {
      AxmlDef.AxmlResourceValue resourceValue;
      resourceValue.size = ConvertToUshort(inBytes, ref position);
      resourceValue.res0 = inBytes[position++];
      resourceValue.data_type = inBytes[position++];
      resourceValue.data = ConvertToUint(inBytes, ref position);
      LogD("    Axml decode: getResourceValue: size = " + resourceValue.size + "; res0 = " + resourceValue.res0 +
           "; data_type = 0x" + resourceValue.data_type.ToString("X2") + "; data = " + resourceValue.data);
      return resourceValue;
    } // getResourceValue

    /// <summary>
    /// Same leading fields as a start element; ns and name are only logged and are not checked
    /// against the current node.
    /// </summary>
    private void parseXmlEndElement(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseXmlEndElement {");

      position += 8;
      //"Chunks always begin with a ChunkHeader, so after the 8 byte header:
      var line_num = ConvertToUint(inBytes, ref position);
      LogD("    line_num = " + line_num);

      var comment = ConvertToUint(inBytes, ref position);
      LogD("    comment = " + comment);
      parseXmlComment(comment);

      var ns = ConvertToUint(inBytes, ref position);
      LogD("    ns = " + ns);
      var name = ConvertToUint(inBytes, ref position);
      LogD("    name = " + name + " '" + xmlStrings[name] + "'");

      // Moves back up one level, and to null when the closed element sat directly under the
      // document.
      xmlCurrentNode = (xmlCurrentNode.ParentNode == androidManifest) ? null : xmlCurrentNode.ParentNode as XmlLinkedNode;

      LogD("  }");
    } // parseXmlEndElement

    /// <summary>
    /// Text chunk: after line and comment comes the string index of the text, then an 8-byte typed
    /// value read as two uints that are only logged.
    /// </summary>
    private void parseXmlCdata(byte[] inBytes, uint position)
    {
      LogD("  Axml decode: parseXmlCdata {");

      position += 8;
      var line_num = ConvertToUint(inBytes, ref position);
      LogD("    line_num = " + line_num);

      var comment = ConvertToUint(inBytes, ref position);
      LogD("    comment = " + comment);
      parseXmlComment(comment);

      var txt = ConvertToUint(inBytes, ref position);
      LogD("    text = " + txt);

      var id1 = ConvertToUint(inBytes, ref position);
      LogD("    id1 = " + id1);
      var id2 = ConvertToUint(inBytes, ref position);
      LogD("    id2 = " + id2);

      LogI("    inner text = " + xmlStrings[txt]);
      // An index outside the pool adds no text node.
      if (txt < (xmlStrings.Length))
      {
        var xmlNode = androidManifest.CreateTextNode(xmlStrings[txt]);
        if (xmlNode != null)
        {
          addNewNode(xmlNode);
        } // if
      } // if
      LogD("  }");
    } // parseXmlCdata

    /// <summary>
    /// Adds a comment node when commentId is a valid pool index; the all-ones marker and other
    /// out-of-range values add nothing.
    /// </summary>
    private void parseXmlComment(uint commentId)
    {
      if (commentId < (xmlStrings.Length))
      {
        var xmlNode = androidManifest.CreateComment(xmlStrings[commentId]);
        // The comment goes before whichever element is current when the chunk is read. For a
        // start-element chunk that is the enclosing element, not the new one. At document level
        // (no current node) the comment is dropped.
        if ((xmlNode != null) && (null != xmlCurrentNode))
        {
          // comments is allways before current node in XML file
          xmlCurrentNode.ParentNode.InsertBefore(xmlNode, xmlCurrentNode);
        }
      } // if
    } // parseXmlComment

    /// <summary>
    /// Despite the parameter name, uri is a string pool index. The first in-scope prefix whose URI
    /// equals that string wins, and null means none matched.
    /// </summary>
    private string LookupPrefix(uint uri)
    {
      foreach (var item in xmlManager.GetNamespacesInScope(XmlNamespaceScope.All))
      {
        if (item.Value == xmlStrings[uri])
        {
          return item.Key;
        }
      }
      return null;
    } // LookupPrefix

    // logging methods
    private void LogD(string text)
    {
      // The three helpers all log at NLog Debug level. AxmlDebugLevel only gates them: 1 lets LogI
      // through, 2 adds LogS, 3 adds LogD.
      if (AxmlDebugLevel >= 3)
      {
        logger.Debug(() => text);
      } // if
    } // LogD

    private void LogI(string text)
    {
      if (AxmlDebugLevel >= 1)
      {
        logger.Debug(() => text);
      } // if
    } // LogI

    private void LogS(string text)
    {
      if (AxmlDebugLevel >= 2)
      {
        logger.Debug(() => text);
      } // if
    } // LogS

    // small type conversion helper methods
    private ushort ConvertToUshort(byte[] inBytes, ref uint position)
    {
      // Little-endian: bytes 0x34, 0x12 give 0x1234. The position advances by 2, and reading past
      // the array end throws IndexOutOfRangeException.
      return (ushort) (Convert.ToUInt16(inBytes[position++]) | (Convert.ToUInt16(inBytes[position++]) << 8));
    } // ConvertToUshort

    private uint ConvertToUint(byte[] inBytes, ref uint position)
    {
      // Little-endian over 4 bytes: 0x78, 0x56, 0x34, 0x12 give 0x12345678, and the position
      // advances by 4.
      return Convert.ToUInt32(inBytes[position++]) | (Convert.ToUInt32(inBytes[position++]) << 8) |
             (Convert.ToUInt32(inBytes[position++]) << 16) | (Convert.ToUInt32(inBytes[position++]) << 24);
    } // ConvertToUint
  }
}
