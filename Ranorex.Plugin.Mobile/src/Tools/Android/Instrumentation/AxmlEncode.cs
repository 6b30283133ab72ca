/*
 * Serializes an XmlDocument, taken from an already decoded AxmlDecode, back into Android's binary
 * XML layout and returns it in a MemoryStream. BinaryEncoder drives the whole process.
 * BuildPoolTables first seeds the string list with the names of android-prefixed attributes that
 * have a resource id. One walk over the document then writes namespace, element, end and text
 * chunks into elementBuffer, adding every name, URI and string value to the shared string list as
 * it goes. The string pool and resource map are serialized only after that walk, and the main
 * buffer receives an 8-byte header followed by strings, resource map and element chunks; the
 * buffers are never reset, so an instance encodes one document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using NLog;

using Ranorex.Plugin.Mobile.Tools.Android;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    // Compiling Binary XML file steps
    // 1) Build a vector/list/array of strings (StringPool)
    // 2) build out the file chunks (HEADER, String PoolTable (String) + ResourcePoolTable (Resource) + Xml elements)
    // 3) Build the binary file with all chunks into a binary buffer:
    //    a) All tables (strings, resource, elements)
    //    b) All the attributes in an element
    //    c) All the children

    #region AxmlEncode
    /// <summary>
    /// Encodes binary apk xml resources.
    /// </summary>
    // Encode 'Android binary Xml resources', called Axml.  From now one will be called Axml in short.
    internal sealed class AxmlEncode : IDisposable
    {
        /**
        * List containing strings that create the XML file in the string table.
        */
        private List<string> xmlStringsList;

        /**
        * List containing the list of resource id's.
        */
        private List<uint> xmlAttributeResourceId;

        /**
        * String Buffer to append the byte[] array strings pool table.
        */
        private MemoryStream stringsBuffer;

        /**
        * Buffer holding the resource map table.
        */
        private MemoryStream resourceBuffer;

        /**
        * Not a real element, appends the following element arrays data buffers: start_namespace,
        * end_namespace, start_element, end_element, and text_element.
        */
        private MemoryStream elementBuffer;

        /**
        * Main file data string to append the element array data buffers and the element string pool.
        */
        private MemoryStream mainBuffer;

        /// <summary>
        /// Maps each prefix declared so far to its URI. PushScope is never called, so every
        /// declaration lands in the single scope that GetNamespacesInScope(Local) reads.
        /// AxmlEndNamespace removes entries again.
        /// </summary>
        private XmlNamespaceManager xmlManager;
        /// <summary>
        /// Tag name of the element that declared each open namespace. It is pushed and popped
        /// together with namespacePrefixStack, so both have the same depth and their tops describe
        /// the same namespace.
        /// </summary>
        private Stack<string> namespaceNodeStack;
        private Stack<string> namespacePrefixStack;

        /// <summary>
        /// Assigned by BinaryEncoder. The pool writers read its UTF-8 flag, so
        /// AxmlCreateStringsPool must not run before it is set.
        /// </summary>
        private AxmlDecode decoded;

        /// <summary>
        /// Counter written into every namespace, element, end and text chunk. BinaryEncoder raises
        /// it to 1 before the walk and each chunk pre-increments it, so the first chunk carries 2.
        /// If the root declares xmlns:android, that start-namespace chunk gets 2 and the root
        /// start-element chunk gets 3.
        /// </summary>
        private uint lineNumber;

        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Prepares empty state; the stream sizes are only initial capacities, and a MemoryStream
        /// grows past them.
        /// </summary>
        public AxmlEncode()
        {
            // Level 0 silences LogI, LogS and LogD alike; raising AxmlDebugLevel to 1, 2 or 3
            // enables progressively more Debug output.
            AxmlDebugLevel = 0; /* no debug */

            //init fields
            xmlStringsList = new List<string>();
            xmlAttributeResourceId = new List<uint>();
            var nt = new System.Xml.NameTable();
            xmlManager = new XmlNamespaceManager(nt);
            namespacePrefixStack = new Stack<string>();
            namespaceNodeStack = new Stack<string>();

            elementBuffer = new MemoryStream(65536);
            stringsBuffer = new MemoryStream(65536);
            resourceBuffer = new MemoryStream(65536);
            mainBuffer = new MemoryStream(262144);
            lineNumber = 0;

        }

        /// <summary>
        /// Also disposes mainBuffer, which is the very stream BinaryEncoder returned, so the caller
        /// has to finish reading or copy the result before disposing the encoder.
        /// </summary>
        public void Dispose()
        {
            elementBuffer.Dispose();
            elementBuffer = null;
            stringsBuffer.Dispose();
            stringsBuffer = null;
            resourceBuffer.Dispose();
            resourceBuffer = null;
            mainBuffer.Dispose();
            mainBuffer = null;

            if (xmlStringsList != null)
            {

                xmlStringsList.Clear();
                xmlStringsList = null;
            }
            if (xmlAttributeResourceId != null)
            {

                xmlAttributeResourceId.Clear();
                xmlAttributeResourceId = null;
            }
            if (namespaceNodeStack != null)
            {

                namespaceNodeStack.Clear();
                namespaceNodeStack = null;
            }
            if (namespacePrefixStack != null)
            {

                namespacePrefixStack.Clear();
                namespacePrefixStack = null;
            }
            xmlManager = null;
            decoded = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~AxmlEncode()
        {
            Dispose();
        }


        #region Public/Private Methods
        // Method that needs to be call after decoding a Binary Axml file to get and
        // Axml structure with StringPool, ResourcePool and Element arrays to append the files.
        // The Axml can have the structure listed above.
        // The file requires the following information from the Decoded structure:
        //      - xmlDoc.
        public MemoryStream BinaryEncoder( AxmlDecode decoded)
        {
            LogD("AxmlEncode: BinaryEncoder {");

            // Kept for AxmlCreateStringsPool, which chooses the UTF-8 or UTF-16 layout from its
            // AxmlStringsUtf8Encoding flag.
            this.decoded = decoded;

            // Both a null argument and one not yet marked AxmlReady fail here, before any buffer
            // is touched.
            if (decoded == null || !decoded.AxmlReady)
            {
                throw new Exception("cannot encode Android binary xml without data from a decoded binary file");
            }
            XmlDocument doc =  decoded.AxmlGetXmlDoc();



        //The file requires the following information to create the pool tables:
            //      - resourceId vector of resources ID's.
            //      - resourceList vector of resources strings.
            BuildPoolTables(doc);

            //func:Iterate through all elements in doc and encode
            lineNumber++;

            // Each callback appends its chunk to elementBuffer at once, so chunk order in the
            // output follows the traversal. Node types other than element, end element and text
            // produce no chunk of their own; comments are picked up by GetCommentId instead.
            doc.IterateThroughAllNodes((node, type) =>
            {
                switch (type)
                {
                    case XmlNodeType.Element:
                        LogD("  Element = " + node.Name);
                        AxmlNewElement(node);
                        break;
                    case XmlNodeType.EndElement:
                        LogD("  End Element = " + node.Name);
                        AxmlEndElement(node);
                        break;
                    case XmlNodeType.Text:
                        LogI("  Text element = " + node.Name);
                        AxmlTextElemet(node);
                        break;
                    default:
                        LogI("  Not supported node type = " + node.NodeType.ToString());
                        break;
                }
            });

            // The pool is serialized only now, because the walk above keeps adding names, URIs and
            // values through GetStringId; built earlier, it would lack entries that chunks already
            // point to.
            AxmlCreateStringsPool();
            AxmlCreateResourceBuffer();

            // The extra 8 bytes are the header that AxmlCreateMainBuffer writes itself. For
            // example, a 1000-byte pool, a 20-byte resource map and 500 bytes of chunks give 1528.
            UInt32 totalSize = (UInt32)(stringsBuffer.Length + elementBuffer.Length + resourceBuffer.Length + 8);
            AxmlCreateMainBuffer(totalSize);

            LogD("}");
            // The returned stream is still owned by this encoder, and its position is left at its
            // end, so a reader has to seek to 0 first.
            return mainBuffer;
        }

        #endregion

        #region Private Methods
        #region Build Table
        /// <summary>
        /// Registers, before any other string, the names of android-prefixed attributes that
        /// AndroidPublicResources knows, in ascending resource-id order. On a fresh instance the
        /// list starts empty, so the name of the i-th sorted id gets string index i, which is how
        /// the resource map pairs ids with pool entries. Unknown names (id UInt32.MaxValue) and
        /// repeated ids are skipped, and the prefix check ignores case.
        /// </summary>
        private void BuildPoolTables(XmlDocument doc)
        {
            LogD("  Axml encoder: BuildResourceTable {");
            doc.IterateThroughAllNodes((node, type) =>
            {
                if (type == XmlNodeType.Element && node.Attributes != null)
                {
                    foreach (XmlAttribute a in node.Attributes)
                    {
                        if (!a.Prefix.Equals("xmlns") && a.Prefix.ToLower().Equals("android"))
                        {
                            uint id = AndroidPublicResources.GetResourceId( a.LocalName);
                            if (id != UInt32.MaxValue && (!xmlAttributeResourceId.Contains(id)))
                            {
                                xmlAttributeResourceId.Add(id);
                            }
                        }
                    }
                }
            });
            // Sorting makes index order match id order: ids 0x01010003 and 0x01010001, found in
            // that order, end up with 0x01010001 at index 0 and 0x01010003 at index 1.
            xmlAttributeResourceId.Sort();
            foreach (uint attrResourceId in xmlAttributeResourceId)
            {
                string resourceString = AndroidPublicResources.GetResourceString(attrResourceId);
                // Called for its side effect of adding the name to xmlStringsList; the returned
                // index is only logged.
                uint stringId = GetStringId(resourceString);
                LogD("    Axml encoder: BuildPoolTables '" + resourceString + "', id = 0x" + attrResourceId.ToString("x8") + ", sId = " + stringId.ToString());
            }
            LogD("}");
        }

        /// <summary>
        /// Writes the resource-map chunk: an 8-byte header, then one 4-byte id per entry in the
        /// order BuildPoolTables left. Three ids give a size of 3 * 4 + 8 = 20 bytes; with none,
        /// only the 8-byte header is written.
        /// </summary>
        private void AxmlCreateResourceBuffer()
        {
            LogD("  Axml encoder: AxmlCreateResourceBuffer {");

            uint iStringCount = (uint)xmlAttributeResourceId.Count;
            LogD("    xmlAttributeResourceId = " + iStringCount.ToString());

            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_XML_RESOURCE_MAP_TYPE;
            this.resourceBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 8;
            this.resourceBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = (iStringCount * 4) + header.headerSize;
            this.resourceBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);

            foreach (uint attrResourceId in xmlAttributeResourceId)
            {
                LogD("      0x" + attrResourceId.ToString("x8") + ", '" + AndroidPublicResources.GetResourceString(attrResourceId) + "'");
                this.resourceBuffer.Write(BitConverter.GetBytes(attrResourceId), 0, 4);
            }
            LogD("  }");
        }

        #endregion

        /// <summary>
        /// Writes the outermost 8-byte header with the size the caller computed, then copies the
        /// three part streams in 32 KB blocks, in the order strings, resource map, element chunks.
        /// Each stream is rewound first, because writing left its position at the end and Read
        /// would otherwise return nothing.
        /// </summary>
        private void AxmlCreateMainBuffer(uint size)
        {
            LogD("  Axml encoder: axmlCreateMainHeader (size = " + size.ToString() + ") {");

            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_XML_TYPE;
            this.mainBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 8;
            this.mainBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = size;
            this.mainBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);

            byte[] buffer = new byte[32768];
            int count;

            //add all 3 files to the buffer
            stringsBuffer.Seek(0, SeekOrigin.Begin);
            while ((count = stringsBuffer.Read(buffer, 0, buffer.Length)) > 0)
            {
                mainBuffer.Write(buffer, 0, count);
            }
            this.resourceBuffer.Seek(0, SeekOrigin.Begin);
            while ((count = resourceBuffer.Read(buffer, 0, buffer.Length)) > 0)
            {
                mainBuffer.Write(buffer, 0, count);
            }
            this.elementBuffer.Seek(0, SeekOrigin.Begin);
            while ((count = elementBuffer.Read(buffer, 0, buffer.Length)) > 0)
            {
                mainBuffer.Write(buffer, 0, count);
            }
            LogD("  }");
        }

        #region Strings Pool
        /// <summary>
        /// Serializes xmlStringsList as a string-pool chunk made of a 28-byte header (type, header
        /// size, size, string count, style count, flags, strings start, styles start), a 4-byte
        /// offset per string and the string data, padded to a multiple of 4. The first two loops
        /// compute each string's length by the same rule the third loop follows when writing;
        /// changing one means changing all three.
        /// </summary>
        private void AxmlCreateStringsPool()
        {
            LogD("  Axml encoder: axmlCreateStringsBuffer {");

            uint offset;
            uint padding;

            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_STRING_POOL_TYPE;
            stringsBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 28;
            stringsBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            uint iStringCount = (uint)xmlStringsList.Count;
            // Header plus offset table; the string lengths are added below. With two strings this
            // starts at 28 + 8 = 36.
            header.size = 28 + (iStringCount << 2);

            foreach (string s in xmlStringsList)
            {
                uint iSLength = (uint)(s.Length + 2);
                /*
                 * Strings are written either in UTF-8 or in UTF-16. In UTF-16 every
                 * character and the two byte length prefix take two bytes each. In UTF-8
                 * the string's bytes get its length in characters and its length in bytes
                 * (one byte each, two from 0x80 on) and a zero byte at the end.
                 */
                if (!(this.decoded.AxmlStringsUtf8Encoding))
                {
                    iSLength <<= 1;
                }
                else
                {
                    int iByteCount = Encoding.UTF8.GetByteCount(s);
                    iSLength = (uint)((s.Length > 0x7f ? 2 : 1) + (iByteCount > 0x7f ? 2 : 1) + iByteCount + 1);
                }
                header.size += iSLength;
            }

            offset = header.size;
            // Rounds up to a multiple of 4 and keeps the difference as padding. UTF-16 "abc" (10
            // bytes) and "de" (8 bytes) give 36 + 18 = 54, which rounds to 56 with a padding of 2.
            header.size = ((header.size + 3) & (~3u));
            padding = header.size - offset;
            stringsBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);
            LogD("    string_count = " + iStringCount.ToString());
            stringsBuffer.Write(BitConverter.GetBytes(iStringCount), 0, 4);
            // No styles are written, so the style count and the styles start both stay 0.
            uint iStyles = 0;
            stringsBuffer.Write(BitConverter.GetBytes(iStyles), 0, 4);
            uint iStringsFlags = 0;
            if (this.decoded.AxmlStringsUtf8Encoding)
            {
                iStringsFlags |= AxmlDef.UTF8_FLAG;
            }
            stringsBuffer.Write(BitConverter.GetBytes(iStringsFlags), 0, 4);
            // String data starts right after the header and the offset table, for two strings at
            // 28 + 8 = 36, which is the base the offsets below count from.
            uint iStringpoolOffset = header.headerSize + (iStringCount * 4);
            stringsBuffer.Write(BitConverter.GetBytes(iStringpoolOffset), 0, 4);
            uint iStylePoolOffset = 0;
            stringsBuffer.Write(BitConverter.GetBytes(iStylePoolOffset), 0, 4);

            // Offsets are relative to the start of the string data: for UTF-16 "abc" and "de" they
            // are 0 and 10.
            uint iStringOffset = 0;
            foreach (string s in xmlStringsList)
            {
                stringsBuffer.Write(BitConverter.GetBytes(iStringOffset), 0, 4);
                uint iSLength = (uint)(s.Length + 2);
                if (!this.decoded.AxmlStringsUtf8Encoding)
                {
                    iSLength <<= 1;
                }
                else
                {
                    int iByteCount = Encoding.UTF8.GetByteCount(s);
                    iSLength = (uint)((s.Length > 0x7f ? 2 : 1) + (iByteCount > 0x7f ? 2 : 1) + iByteCount + 1);
                }
                iStringOffset += iSLength;
            }

            // Writes the strings in list order, so a string's position in xmlStringsList is the
            // index every chunk refers to.
            int ctr = 0;
            foreach (string s in xmlStringsList)
            {
                uint iSLength = (uint)s.Length;
                /* Support UTF8 encoding of string size. */
                if (this.decoded.AxmlStringsUtf8Encoding)
                {
                    // UTF-8 layout: a prefix for s.Length taken from the first half of
                    // Uint8EncodeLength's output, a prefix for the byte count taken from the
                    // second half of its output, then the bytes and one zero byte.
                    byte[] bytes = Encoding.UTF8.GetBytes(s);
                    int iLengthSize = AxmlDef.Uint8EncodeLength(out byte[] result, iSLength);
                    stringsBuffer.Write(result, 0, iLengthSize / 2);
                    iLengthSize = AxmlDef.Uint8EncodeLength(out result, (uint)bytes.Length);
                    stringsBuffer.Write(result, iLengthSize / 2, iLengthSize / 2);
                    stringsBuffer.Write(bytes, 0, bytes.Length);
                    stringsBuffer.Write(new byte[1], 0, 1);
                }
                else
                {
                    // UTF-16 layout: a length prefix from Uint16EncodeLength, the text as
                    // little-endian UTF-16 (two bytes per char), then a two-byte zero terminator.
                    int iLengthSize = AxmlDef.Uint16EncodeLength(out byte[] result, iSLength);
                    stringsBuffer.Write(result, 0, iLengthSize);
                    stringsBuffer.Write(Encoding.Unicode.GetBytes(s), 0, s.Length * 2);
                    stringsBuffer.Write(new byte[2], 0, 2);
                }
                LogD("    STRING[" + ctr.ToString() + "] = " + s);
                ctr++;
            }
            // Emits the padding computed from the rounded size, so the chunk length in the header
            // equals the number of bytes actually written.
            while (padding-- > 0)
            {
                /* Supposed to be zero from experimental deduction, and works. */
                stringsBuffer.Write(new byte[1], 0, 1);
            }
            LogD("  }");
        }

        /// <summary>
        /// Returns the pool index of s, appending s when absent; null is stored as the empty
        /// string. Indices are list positions and never change once handed out: with ["a", "b"],
        /// "b" gives 1, while "c" is appended and gives 2. The lookup is a linear, ordinal
        /// comparison.
        /// </summary>
        private uint GetStringId(string s)
        {
            string sToAdd = "";
            if (s != null)
            {
                sToAdd = s;
            }
            int iFind = xmlStringsList.FindIndex( x => x.Equals(sToAdd));
            if (iFind < 0)
            {
                xmlStringsList.Add(sToAdd);
                iFind = xmlStringsList.Count - 1;
            }
            return (uint)iFind;
        }
        #endregion

        /// <summary>
        /// Returns the pool index of a comment among the node's siblings, or UInt32.MaxValue when
        /// there is none. Each comment found is added to the pool and removed from the document, so
        /// later calls for the same parent's children no longer see it; with several comments, the
        /// last one wins. The type-name check matches XmlComment exactly.
        /// </summary>
        private uint GetCommentId(XmlNode node)
        {
            uint iCommentId = UInt32.MaxValue;
            foreach (XmlNode n in node.ParentNode.ChildNodes)
            {
                if (n.GetType().ToString().Equals("System.Xml.XmlComment"))
                {
                    LogD("    Axml encoder: GetCommentId, found a comment \n" + n.Value);
                    iCommentId = GetStringId(n.Value);

                    node.ParentNode.RemoveChild(n);
                }
            }
            return iCommentId;
        }

        // Encodes XML attribute for every XML element.
        private void AddNewAttribute(XmlNode node)
        {
            // Each non-xmlns attribute becomes a 20-byte record: namespace URI index, name index,
            // raw value, then the typed value (size 8, a zero byte, one type byte, 4 data bytes).
            // AxmlNewElement multiplies the attribute count by this 20, so the two must change
            // together.
            AxmlDef.AxmlResourceValue resourceValue = new AxmlDef.AxmlResourceValue();

            foreach (XmlAttribute a in node.Attributes)
            {

                if (!a.Prefix.Equals("xmlns"))
                {
                    /* Prefix */
                    uint iPrefix = UInt32.MaxValue;
                    // Unprefixed attributes get UInt32.MaxValue; otherwise the URI bound to the
                    // prefix is stored, not the prefix itself.
                    if (a.Prefix != "")
                    {
                        iPrefix = GetStringId(GetLocalNamespaceUri(a.Prefix));
                    }
                    this.elementBuffer.Write(BitConverter.GetBytes(iPrefix), 0, 4);

                    /* Name */
                    uint iName = GetStringId(a.LocalName);
                    this.elementBuffer.Write(BitConverter.GetBytes(iName), 0, 4);

                    /* Resource Value */
                    resourceValue.size = 8;
                    resourceValue.res0 = 0;
                    // AxmlEncodeAttributeType picks the type and data. For string values the data
                    // is replaced by the pool index, and the same index is also written as the raw
                    // value; every other type keeps UInt32.MaxValue as its raw value.
                    AxmlDef.AxmlEncodeAttributeType(a.Value, out resourceValue.data_type, out resourceValue.data);
                    if (resourceValue.data_type == AxmlDef.TYPE_STRING)
                    {
                        resourceValue.data = GetStringId(a.Value);
                    }

                    uint iRawValue = UInt32.MaxValue;
                    if (resourceValue.data_type == AxmlDef.TYPE_STRING)
                    {
                        iRawValue = resourceValue.data;
                    }

                    /* Value */
                    this.elementBuffer.Write(BitConverter.GetBytes(iRawValue), 0, 4);

                    /* Resource Element */
                    this.elementBuffer.Write(BitConverter.GetBytes(resourceValue.size), 0, 2);
                    // res0 and data_type are written as single bytes, namely the first byte of
                    // each two-byte conversion.
                    this.elementBuffer.Write(BitConverter.GetBytes((short)resourceValue.res0), 0, 1);
                    this.elementBuffer.Write(BitConverter.GetBytes((short)resourceValue.data_type), 0, 1);
                    this.elementBuffer.Write(BitConverter.GetBytes(resourceValue.data), 0, 4);

                    LogD("      Attribute prefix = '" + a.Prefix + "', name = '" + a.LocalName  + "'; value = " + a.Value + "; type = " + resourceValue.data_type.ToString());
                }
            }
        }

        // Start Element within element
        private void AxmlNewElement(XmlNode node)
        {
            LogD("  Axml encoder: axmlNewElement {");
            uint iAttrCount = 0;
            uint iId;

            // First pass: xmlns attributes emit their start-namespace chunks right away, so those
            // chunks precede this element's start chunk in elementBuffer; every other attribute is
            // counted.
            if (node.Attributes != null)
            {
                foreach (XmlAttribute a in node.Attributes)
                {
                    if (a.Prefix.Equals("xmlns"))
                    {
                        AxmlNewNamespace(node, a);
                    }
                    else
                    {
                        iAttrCount++;
                    }
                }
            }
            // The chunk size is the 16-byte header, the 20-byte element extension and 20 bytes per
            // attribute, so 3 attributes give 16 + 20 + 60 = 96.
            uint iSize = (iAttrCount) * 20;

            /* Element Header */
            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_XML_START_ELEMENT_TYPE;
            this.elementBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 16;
            this.elementBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = header.headerSize + (iSize + 20);
            this.elementBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);

            /* Element Extended Header */
            this.elementBuffer.Write(BitConverter.GetBytes(++this.lineNumber), 0, 4);
            // Start elements carry no comment index.
            iId = UInt32.MaxValue;
            this.elementBuffer.Write(BitConverter.GetBytes(iId), 0, 4);

            /* Element Data */
            uint iPrefix = UInt32.MaxValue;
            if (node.Prefix != "")
            {
                // The element's namespace is also stored as its prefix's URI, which only resolves
                // when that prefix was declared earlier through AxmlNewNamespace.
                iPrefix = GetStringId(GetLocalNamespaceUri(node.Prefix));
            }
            this.elementBuffer.Write(BitConverter.GetBytes(iPrefix), 0, 4);
            // node.Name is the qualified name, so a prefixed tag is pooled together with its
            // prefix.
            uint iName = GetStringId(node.Name);
            this.elementBuffer.Write(BitConverter.GetBytes(iName), 0, 4);
            // Attributes start 20 bytes into the extension, and each one takes 20 bytes; only the
            // first two bytes of each int are written.
            this.elementBuffer.Write(BitConverter.GetBytes(20), 0, 2);
            this.elementBuffer.Write(BitConverter.GetBytes(20), 0, 2);

            // Count, id index, class index and style index follow as 2-byte fields, and the last
            // three are 0.
            this.elementBuffer.Write(BitConverter.GetBytes(iAttrCount), 0, 2);
            iId = 0;
            this.elementBuffer.Write(BitConverter.GetBytes(iId), 0, 2);
            uint iClass = 0;
            this.elementBuffer.Write(BitConverter.GetBytes(iClass), 0, 2);
            uint iStyle = 0;
            this.elementBuffer.Write(BitConverter.GetBytes(iStyle), 0, 2);

            // Second pass writes the records; AddNewAttribute again skips xmlns attributes, so it
            // writes exactly iAttrCount of them.
            if (node.Attributes != null)
            {
                LogS("    attribute_count = " + iAttrCount.ToString());
                AddNewAttribute(node);
            }
            LogD("  }");
        }

        /// <summary>
        /// Resolves a prefix through xmlManager. A null or empty prefix gives null, an unknown
        /// prefix gives null from TryGetValue, and an empty scope gives the empty string;
        /// GetStringId maps each of these to the empty string's index.
        /// </summary>
        private string GetLocalNamespaceUri(string prefix)
        {
            if (prefix == null || prefix.Equals(""))
            {
                LogI("   Warning: ask for namespace uri with empty prefix string");
                return null;
            }
            string uri = "";
            IDictionary<string,string> dict;
            dict = this.xmlManager.GetNamespacesInScope(XmlNamespaceScope.Local);
            if (dict.Count >= 1)
            {
                dict.TryGetValue(prefix, out uri);
            }
            return uri;
        }

        /// <summary>
        /// The end chunk is 24 bytes: the 16-byte header plus namespace and name. When the closing
        /// name equals the tag that opened the innermost namespace, that namespace is ended right
        /// after, repeating while the next one was opened by the same tag.
        /// </summary>
        private void AxmlEndElement(XmlNode node)
        {
            LogD("  Axml encoder: AxmlEndElement {");
            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_XML_END_ELEMENT_TYPE;
            this.elementBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 16;
            this.elementBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = header.headerSize + 8u;
            this.elementBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);
            this.elementBuffer.Write(BitConverter.GetBytes(++this.lineNumber), 0, 4);
            // Comments under the same parent are attached to this end chunk and removed from the
            // document.
            uint iCommentId = GetCommentId(node);
            this.elementBuffer.Write(BitConverter.GetBytes(iCommentId), 0, 4);
            uint iData = UInt32.MaxValue;
            if (node.Prefix != "")
            {
                iData = GetStringId(GetLocalNamespaceUri(node.Prefix));
            }
            this.elementBuffer.Write(BitConverter.GetBytes(iData), 0, 4);

            uint iName = GetStringId(node.Name);
            this.elementBuffer.Write(BitConverter.GetBytes(iName), 0, 4);
            // Stops at the first namespace that was opened by a different tag and never runs on an
            // empty stack, which AxmlEndNamespace relies on because it peeks without checking.
            while (namespaceNodeStack.Count > 0 && node.Name.Equals(namespaceNodeStack.Peek()))
            {
                AxmlEndNamespace();
            }
            LogD("  }");
        }

        // Start Namespace within element
        private void AxmlNewNamespace(XmlNode node, XmlAttribute attr)
        {
            LogD("  Axml encoder: axmlNewNamespace {");
            // A start-namespace chunk is a 16-byte header plus prefix and URI indices, 24 bytes in
            // all. Prefix and URI are also registered in xmlManager and on the stacks for
            // GetLocalNamespaceUri and AxmlEndElement. The declaring element's name is pushed so
            // that its end chunk knows when to close the namespace.
            string tag = node.Name;
            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_XML_START_NAMESPACE_TYPE;
            this.elementBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 16;
            this.elementBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = 24;
            this.elementBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);
            this.elementBuffer.Write(BitConverter.GetBytes(++this.lineNumber), 0, 4);
            uint iComment = UInt32.MaxValue;
            this.elementBuffer.Write(BitConverter.GetBytes(iComment), 0, 4);
            uint iPrefix = GetStringId(attr.LocalName);
            this.elementBuffer.Write(BitConverter.GetBytes(iPrefix), 0, 4);
            uint iUri = GetStringId(attr.Value);
            this.elementBuffer.Write(BitConverter.GetBytes(iUri), 0, 4);
            LogD("    prefix = " + attr.Prefix + ", name = " + attr.LocalName + ", uri = '" + attr.Value + "'");

            this.xmlManager.AddNamespace(attr.LocalName, attr.Value);
            namespaceNodeStack.Push(tag);
            namespacePrefixStack.Push(attr.LocalName);
            LogD("  }");
        }

        /// <summary>
        /// Ends the innermost open namespace in a 24-byte chunk. The URI is looked up before
        /// RemoveNamespace, since the prefix would no longer resolve afterwards. Both stacks are
        /// popped last and together, which keeps their depths equal.
        /// </summary>
        private void AxmlEndNamespace()
        {
            LogD("  Axml encoder: axmlEndNamespace {");
            AxmlDef.AxmlChunkHeader header;
            header.type = AxmlDef.RES_XML_END_NAMESPACE_TYPE;
            this.elementBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 16;
            this.elementBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = 24;
            this.elementBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);
            this.elementBuffer.Write(BitConverter.GetBytes(++this.lineNumber), 0, 4);
            uint iComment = UInt32.MaxValue;
            this.elementBuffer.Write(BitConverter.GetBytes(iComment), 0, 4);

            string sPrefix = namespacePrefixStack.Peek();
            string sUri = GetLocalNamespaceUri(sPrefix);

            uint iPrefix = GetStringId(sPrefix);
            this.elementBuffer.Write(BitConverter.GetBytes(iPrefix), 0, 4);
            uint iUri = GetStringId(sUri);
            this.elementBuffer.Write(BitConverter.GetBytes(iUri), 0, 4);
            xmlManager.RemoveNamespace(sPrefix, sUri);
            namespaceNodeStack.Pop();
            namespacePrefixStack.Pop();
            LogD("  }");
        }

        // Start Text within element
        private void AxmlTextElemet(XmlNode node)
        {
            LogD("  Axml encoder: AxmlTextElemet {");
            AxmlDef.AxmlChunkHeader header;
            // Text becomes a 28-byte CDATA chunk: a 16-byte header, the pool index of the text,
            // and an 8-byte typed value written as zeros.
            header.type = AxmlDef.RES_XML_CDATA_TYPE;
            this.elementBuffer.Write(BitConverter.GetBytes(header.type), 0, 2);
            header.headerSize = 16;
            this.elementBuffer.Write(BitConverter.GetBytes(header.headerSize), 0, 2);
            header.size = 28;
            this.elementBuffer.Write(BitConverter.GetBytes(header.size), 0, 4);
            this.elementBuffer.Write(BitConverter.GetBytes(++this.lineNumber), 0, 4);

            // Sibling comments are attached here and removed, so later text or end chunks of the
            // same parent's children do not pick them up again.
            uint iCommentId = GetCommentId(node);
            this.elementBuffer.Write(BitConverter.GetBytes(iCommentId), 0, 4);
            LogD("    Text node value = " + node.Value);
            uint iSDataString = GetStringId(node.Value);
            this.elementBuffer.Write(BitConverter.GetBytes(iSDataString), 0, 4);

            uint iType = 0;
            this.elementBuffer.Write(BitConverter.GetBytes(iType), 0, 4);

            uint iData = 0;
            this.elementBuffer.Write(BitConverter.GetBytes(iData), 0, 4);
            LogD("  }");
        }

        #region Logger

        /**
     * Print log information
     *
     * @param text String with the message required to print.
     */
        private void LogI(String text)
        {
            // All three log at Debug level and differ only in the AxmlDebugLevel they require:
            // LogI needs 1, LogS needs 2 and LogD needs 3.
            if (AxmlDebugLevel >= 1)
            {
                logger.Debug(() => { return text; });
            }
        }

        private void LogS(String text)
        {
            if (AxmlDebugLevel >= 2)
            {
                logger.Debug(() => { return text; });
            }
        }

        private void LogD(String text)
        {
            if (AxmlDebugLevel >= 3)
            {
                logger.Debug(() => { return text; });
            }
        }

        /// <summary>
        /// Defaults to 0 from the constructor; set it before calling BinaryEncoder to trace the
        /// encoding.
        /// </summary>
        public int AxmlDebugLevel { get; set; }

        #endregion // Logger

        #endregion // Private Methods
    }
    #endregion //AxmlEncode
}
