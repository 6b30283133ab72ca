/*
 * Parses XML text into a tree of XmlNode objects whose root element is the XmlDoc instance itself,
 * and writes that tree back out as text with an optional declaration line. Text is parsed by a
 * cursor (pos) moving over the doc field; streams go through the nested StreamParser, which reads
 * characters from a StreamReader through a small ring buffer of lookahead. Both parsers run the
 * same loop: skip whitespace, collect CDATA or text into the current node, then handle a comment,
 * a closing tag (move up to the parent) or an opening tag (create an element, read its attributes,
 * descend unless it self-closes). The first element only renames the document, and text or CDATA
 * before it is reported through CoreTypes.TryThrowXmlDocException. A static helper class adapts
 * XmlNode to the tree traversal extensions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.Xml
{
    /// <summary>
    /// Dom representation of an xml document
    /// </summary>
    [Serializable]
    public class XmlDoc : XmlNode, ICloneable
    {
        /// <summary>
        /// When set, ToXmlString and Write emit a fixed utf-8 declaration before the root; a
        /// declaration found while parsing is skipped, so only this flag decides whether one is
        /// written.
        /// </summary>
        private bool includeHeader;
        /// <summary>
        /// Source text for the string parser; it is assigned only for the duration of
        /// InitFromString and reset to null afterwards.
        /// </summary>
        private String doc;
        /// <summary>
        /// Cursor into doc shared by all string helper methods; each helper advances it, and its
        /// value is put into the error message when parsing fails.
        /// </summary>
        private int pos;
        /// <summary>
        /// Static, so one value is shared by every XmlDoc instance.
        /// </summary>
        private static String indentString = "\t";

        /// <summary>Whitespace to be used for one indent level (in written documents)</summary>
        public static String IndentString
        {
            get { return indentString; }
            // The setter stores any value, including null, and it applies to every instance from
            // then on.
            set { indentString = value; }
        }
    
        /// <summary>Creates an empty xml document.</summary>
        /// <param name="tagName">Root tag name</param>
        /// <param name="includeHeader">Includes &lt;?xml ... /&gt; in the output</param>
        public XmlDoc(String tagName, bool includeHeader)
            : base(XmlNodeType.Element, tagName, null)
        {
            this.includeHeader = includeHeader;
        }

        /// <summary>Creates an empty xml document with &lt;?xml ... /&gt; in the output</summary>
        /// <param name="tagName">Root tag name</param>
        public XmlDoc(String rootTag)
            : this(rootTag, true)
        {
        }
    
        /// <summary>
        /// Creates a XmlDoc from an existing XML string
        /// </summary>
        /// <param name="text">String to parse</param>
        /// <param name="includeHeader">Writes the &lt;?xml ... /&gt; again, if parsed</param>
        /// <returns>Parsed document</returns>
        public static XmlDoc CreateFromString(String text, bool includeHeader = false)
        {
            // The private constructor leaves Name null; parsing assigns it from the first element
            // tag.
            XmlDoc xml = new XmlDoc();
            xml.InitFromString(text);
            // Assigned after parsing, so the header flag depends only on the argument and never on
            // whether the text had a declaration.
            xml.includeHeader = includeHeader;
            return xml;
        }
    
        /// <summary>
        /// Creates a XmlDoc from a Stream (more performant).
        /// </summary>
        /// <param name="stream">Stream to parse</param>
        public XmlDoc(Stream stream)
            : this()
        {
            // this() leaves includeHeader false, so the document is written without a declaration.
            InitFromStream(stream);
        }

        /// <summary>
        /// Creates a XmlDoc from a Stream (more performant).
        /// </summary>
        /// <param name="stream">Stream to parse</param>
        /// <param name="includeHeader">Writes the &lt;?xml ... /&gt; again, if parsed</param>
        public XmlDoc(Stream stream, bool includeHeader)
            : this((String)null, includeHeader)
        {
            // Name starts null here and is taken from the first element the stream parser meets.
            InitFromStream(stream);
        }

        /// <summary>
        /// Used by CreateFromString and the single-argument stream constructor, where the root name
        /// is only known after parsing.
        /// </summary>
        private XmlDoc()
            : base(XmlNodeType.Element, null, null)
        {
        }
    
        object ICloneable.Clone()
        {
            // The copy gets the same name and header flag plus its own SortedList of attributes,
            // and is then passed to CloneChildren.
            var cloneResult = CloneXmlDocWithoutChildren();
            CloneChildren(cloneResult);
            return cloneResult;
        }
        
        /// <summary>
        /// Creates a string representation of this instance.
        /// </summary>
        /// <param name="formattingMode">Specifies the xml formatting mode. Will write all nodes in one line if VeryCompact.</param>
        /// <returns>string representation</returns>
        public override String ToXmlString(XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
        {
            // Preallocates the estimated length plus 1000 spare characters to reduce buffer
            // growth; an estimate of 5000 gives an initial capacity of 6000.
            StringWriter sw = new StringWriter(new StringBuilder(EstimateResultSize(this, 0) + 1000));
            if(includeHeader) {
                // The declaration always says utf-8 and ends with CRLF, independent of the
                // formatting mode.
                sw.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n");
            }
            // The whole tree is printed starting from this root at indent depth 0.
            PrintNode(sw, this, 0, formattingMode);
            return sw.ToString();
        }

        /// <summary>Writes the string representation of this instance to the specified stream.</summary>
        /// <param name="target">Stream to write to.</param>
        /// <param name="formattingMode">Specifies the xml formatting mode. Will write all nodes in one line if VeryCompact.</param>
        public void Write(Stream target, XmlFormattingMode formattingMode = XmlFormattingMode.Multiline)
        {
            // The writer is flushed but not disposed, so the target stream is left open and stays
            // owned by the caller.
            StreamWriter sw = new StreamWriter(target, StringTools2.SafeUtf8Encoding);
            if(includeHeader) {
                sw.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n");
            }
            PrintNode(sw, this, 0, formattingMode);
            // StreamWriter buffers its output; without Flush the final part of the text may not
            // reach the target.
            sw.Flush();
        }
    
        /// <summary>Counts the dom nodes (nodes + children).</summary>
        /// <returns>The count.</returns>
        public int CountDomNodes()
        {
            // The count includes the root: a root with one child that has two children gives 1 + 1
            // + 2 = 4.
            return CountNodeChildren(this);
        }
    
        internal XmlDoc CloneXmlDocWithoutChildrenAndttributes()
        {
            // Only the name and header flag are carried over; the new document has no attributes
            // or children.
            return new XmlDoc(Name, includeHeader);
        }
        
        private static int CountNodeChildren(XmlNode node)
        {
            // Recursion depth equals the depth of the tree.
            int count = 0;
            if(node.Children != null) {
                
                foreach(XmlNode child in node.Children) {
                    count += CountNodeChildren(child);
                }
            }
            // The +1 counts the node itself, so a leaf returns 1.
            return count + 1;
        }

        private static long TryGetStreamPosition(Stream stream)
        {
            try
            {
                // Position throws on streams that do not support seeking; -1 then tells the caller
                // to leave the position out of the message.
                return stream.Position;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        private void InitFromString(String text)
        {
            // The helper methods read doc and pos directly, so the text must be stored before
            // parse runs.
            doc = text;
            parse();
            // Reset so the instance does not keep a reference to the source text once parsing has
            // completed.
            doc = null;
        }

        private void InitFromStream(Stream stream)
        {
            // The stream parser keeps its own reader and buffer and does not use doc.
            doc = null;
            using(StreamParser parser = new StreamParser()) {
                parser.parseStream(stream, this);
            }
        }

        private XmlDoc CloneXmlDocWithoutChildren()
        {
            // A separate SortedList means editing the copy's attributes leaves the original's
            // untouched; null attributes stay null.
            return new XmlDoc(Name, includeHeader) {
                Attributes = Attributes != null ? new SortedList<String, String>(Attributes) : null
            };
        }

        #region String Methods
        /// <summary>
        /// Move position behind the next opening tag.
        /// </summary>
        private void nextTagOpen()
        {
            // Stops on '<' or at the end; the increment then steps past '<'. For "ab<c" from 0 the
            // loop stops at 2 and pos ends at 3, on 'c'.
            while(pos < doc.Length && doc[pos] != '<')
                pos++;
            pos++;
        }

        /// <summary>
        /// Move position behind the next closing tag.
        /// </summary>
        private void nextTagClose()
        {
            // Same scheme as nextTagOpen for '>': pos ends just behind it, or one past the end if
            // none is found.
            while(pos < doc.Length && doc[pos] != '>')
                pos++;
            pos++;
        }

        /// <summary>
        /// Move position to first non-whitespace.
        /// </summary>
        private void skipWs()
        {
            // Only space, tab, CR and LF count as whitespace.
            int len = doc.Length;
            char c;
            while(pos < len && ((c = doc[pos]) == ' ' || c == '\t' || c == '\r' || c == '\n'))
                pos++;
        }

        /// <summary>
        /// Read tag names from current position.
        /// </summary>
        private String readName()
        {
            int start = pos;
            char c;
            // Stops at whitespace, '>', '/', '=', '"' or a '?' that is not the first character, so
            // "?xml" is read whole while "a?" gives "a". There is no end check, so running off the
            // text throws, and parse reports that as invalid XML.
            while((c = doc[pos]) != ' ' && c != '\t' && c != '>' && c != '\r' && c != '\n'
                  && (c != '?' || pos == start) && c != '/' && c != '=' && c != '"')
                pos++;
            return doc.Substring(start, pos - start);
        }

        /// <summary>
        /// Read a quoted attribute value from current position.
        /// </summary>
        private String readValue()
        {
            // start skips the opening quote; the loop leaves pos on the closing quote, which the
            // caller steps over.
            int start = pos + 1;
            if(doc[pos] == '"') {
                pos++;
                while(doc[pos] != '"')
                    pos++;
            }
            else if(doc[pos] == '\'') {
                pos++;
                while(doc[pos] != '\'')
                    pos++;
            }
            // For a value with no opening quote the length is -1 and Substring throws, which parse
            // reports as invalid XML.
            return doc.Substring(start, pos - start);
        }

        /// <summary>Can a comment start at the current position?</summary>
        /// <returns>Yes or no.</returns>
        private bool checkComment()
        {
            // Checked at pos because the preceding '<' was already consumed by nextTagOpen, so
            // "<!--" shows up here as "!--".
            if(pos + 2 >= doc.Length)
                return false;
            return doc[pos] == '!' && doc[pos + 1] == '-' && doc[pos + 2] == '-';
        }

        /// <summary>Can a CDATA section start at the current position?</summary>
        /// <returns>Yes or no.</returns>
        private bool checkCData()
        {
            // Unlike checkComment this is called before nextTagOpen, so it matches all nine
            // characters "<![CDATA[" starting at '<' itself.
            if(pos + 8 >= doc.Length)
                return false;
            return doc[pos] == '<' && doc[pos + 1] == '!' && doc[pos + 2] == '[' && doc[pos + 3] == 'C' && doc[pos + 4] == 'D' && doc[pos + 5] == 'A' && doc[pos + 6] == 'T' && doc[pos + 7] == 'A' && doc[pos + 8] == '[';
        }

        /// <summary>
        /// Move position to the end of a comment.
        /// </summary>
        private void skipComment()
        {
            // Looks for "-->"; the += 3 lands just behind '>'. If none exists the scan stops two
            // from the end and pos goes past the end, which ends the parse loop.
            while(pos + 2 < doc.Length && (doc[pos] != '-' || doc[pos + 1] != '-' || doc[pos + 2] != '>'))
                pos++;
            pos += 3;
        }

        private void parse()
        {
            try {
                // Stays true until the first real element; that element renames the document
                // rather than becoming a child, and text or CDATA seen before it is reported as an
                // error.
                bool first = true;
                XmlNode cur = this;
                // current working node

                while(pos < doc.Length) {
                    skipWs();
                    int start = pos;

                    #region cdata
                    // Adjacent CDATA sections separated only by whitespace are handled in one go
                    // by the do/while below.
                    if(checkCData()) {
                        if(first)
                            CoreTypes.TryThrowXmlDocException("Document must not contain #cdata nodes as children.");
                        do {
                            start = pos;
                            try {
                                // Scans for "]]>"; reaching the end of the text throws, and the
                                // catch turns that into a message with the current position.
                                while(doc[pos] != ']' || doc[pos + 1] != ']' || doc[pos + 2] != '>')
                                    pos++;
                            }
                            catch {
                                CoreTypes.TryThrowXmlDocException("Missing CDATA end token at position " + pos + ".");
                            }
                            int end = pos;
                            // The +9 skips "<![CDATA[": for "<![CDATA[ab]]>" at 0, end is 11 and
                            // Substring(9, 2) gives "ab".
                            String str = doc.Substring(start + 9, end - start - 9);
                            XmlNode cdatadom = new XmlNode(XmlNodeType.CData, null, cur, str);
                            cur.AddChild(cdatadom);
                            pos = end + 3;
                            skipWs();
                        } while(checkCData());
                        // After the last section, move behind the next '<' so the tag handling
                        // below starts on the tag name.
                        nextTagOpen();
                    }
                    #endregion
                    #region text
                    else {
                        nextTagOpen();
                        // pos equals start + 1 when '<' came first, so anything larger means at
                        // least one text character preceded the tag.
                        if(pos > start + 1) {
                            if(first)
                                CoreTypes.TryThrowXmlDocException("Document must not contain #text nodes as children.");
                            // The -1 drops the '<'. For " a <b", skipWs gives start 1, '<' is at 3
                            // so pos is 4, and Substring(1, 2) is "a ", which Trim turns into "a".
                            String str = doc.Substring(start, pos - start - 1);
                            XmlNode namenode = new XmlNode(XmlNodeType.Text, null, cur, HttpUtil.HtmlDecode(str.Trim()));
                            cur.AddChild(namenode);
                        }
                    }
                    #endregion

                    // Comment content is dropped; no node is created for it.
                    if(checkComment()) {
                        skipComment();
                    }
                    else if(pos < doc.Length && doc[pos] == '/') {
                        nextTagClose();
                        // A closing tag moves up one level; at the root Parent is null, so cur
                        // stays on the document.
                        cur = cur.Parent ?? this;
                    }
                    else if(pos < doc.Length) {
                        // TrimEnd with an empty array trims trailing whitespace.
                        String name = readName().TrimEnd(Array.Empty<char>());
                        XmlNode dom = null;
                        bool notagname = false;
                        // Names starting with '?' or '!' (declarations and similar) create no
                        // node; their attributes are still read below but dropped.
                        if(name[0] != '?' && name[0] != '!') {
                            dom = new XmlNode(XmlNodeType.Element, name, cur);
                        }
                        else {
                            notagname = true;
                        }
                        if(!notagname) {
                            if(first) {
                                Name = dom.Name;
                                cur = this;
                                first = false;
                            }
                            else {
                                cur.AddChild(dom);
                                cur = dom;
                            }
                        }

                        skipWs();
                        while(true) {
                            // A plain '>' keeps cur on the new element, so the following content
                            // becomes its children.
                            if(doc[pos] == '>') {
                                pos++;
                                break;
                            }
                            if(doc[pos] == '?' || doc[pos] == '/') {
                                // Steps over "/>" or "?>"; for an element this is a self-closing
                                // tag, so cur returns to the parent.
                                pos += 2;
                                if(notagname)
                                    break;
                                cur = cur.Parent;
                                break;
                            }

                            // For a = "x": readName gives "a", the first pos++ steps over '=',
                            // readValue gives "x" with pos on the closing quote, and the second
                            // pos++ steps over that quote.
                            String key = readName();
                            skipWs();
                            pos++;
                            skipWs();
                            String val = readValue();
                            pos++;
                            skipWs();
                            if(!notagname) {
                                cur.AddAttribute(key, HttpUtil.HtmlDecode(val));
                            }
                        }
                    }
                }
            }
            catch(Exception ex) {
                // Any exception from the loop, such as an index past the end, is reported with the
                // cursor position reached.
                CoreTypes.TryThrowXmlDocException("Supplied XML is not valid (file position " + pos + ").", ex);
            }
        }
        #endregion
        
        /// <summary>
        /// Keeps characters that were read from the StreamReader but not yet consumed in peekBuf
        /// between peekCur and peekEnd; when that range is empty, reads go directly to the reader.
        /// An instance serves one parseStream call, because the reader and peekBuf are released
        /// when it returns.
        /// </summary>
        private sealed class StreamParser : IDisposable
        {
            /// <summary>
            /// Scratch space for names and values; every time its 64 characters fill up they are
            /// appended to a StringBuilder.
            /// </summary>
            private readonly char[] cbuf = new char[64];
            private char[] peekBuf = new char[MaxPeek];
            /// <summary>
            /// A power of two, so the &amp; (MaxPeek - 1) mask wraps indexes: 4095 + 1 becomes 0.
            /// </summary>
            private const int MaxPeek = 4096;
            private StreamReader _sr;
            /// <summary>
            /// peekCur == peekEnd means no buffered characters.
            /// </summary>
            private int peekCur, peekEnd;
            
            public void Dispose()
            {
                if (_sr != null)
                {
                    _sr.Dispose();
                }
            }

            public void parseStream(Stream stream, XmlNode outerThis)
            {
                // Chunk buffer for text and CDATA; whenever it fills, its content moves into a
                // StringBuilder and filling restarts at index 0.
                var readbuf = new char[8192];

                _sr = new StreamReader(stream, StringTools2.SafeUtf8Encoding);
            
                try
                {
                    bool first = true;
                XmlNode cur = outerThis;
                // current working node
            
                    while (!eof())
                {
                    skipWsS();
            
                    #region cdata
                    if(checkCDataS()) {
                        if(first)
                            CoreTypes.TryThrowXmlDocException("Document must not contain #cdata nodes as children.");
                        StringBuilder SB = null;
                        int c;
                        char c2 = ' ', c3 = ' ', c1;
                    
                        // checkCDataS already peeked these nine characters into the ring buffer,
                        // so the skips consume "<![CDATA[" from there.
                        for(int i = 0; i < 9; i++)
                            skip();
                        c = 0;
                    
                        do {
                            c1 = read();
                            // c3 is the previous character and c2 the one before it, so this
                            // breaks on "]]>"; 0xffff, read's end marker, also ends the loop.
                            if(c1 == '>' && c3 == ']' && c2 == ']')
                                break;
                            readbuf[c++] = c1;
                            if(c == readbuf.Length)
                            {
                                if (SB == null)
                                {
                                    SB = new StringBuilder(readbuf.Length);
                                }
                                SB.Append(readbuf);
                                c = 0;
                            }
                            c2 = c3;
                            c3 = c1;
                        } while(c1 != (char) 0xffff);
                    
                        string str;
                        if (SB != null)
                        {
                            SB.Append(readbuf, 0, c);
                            // The two ']' of the end token were stored before '>' was seen; this
                            // drops them. For "ab]]>" the buffer holds "ab]]", c is 4, and the
                            // result is "ab".
                            SB.Length -= 2;
                            str = SB.ToString();
                        }
                        else
                        {
                            str = new String(readbuf, 0, c - 2);
                        }
                    
                        XmlNode cdatadom = new XmlNode(XmlNodeType.CData, null, cur, str);
                        cur.AddChild(cdatadom);
                    
                        skipWsS();
                        // Another CDATA section right after whitespace is handled by going round
                        // the outer loop again.
                        if(checkCDataS())
                            continue;
                        nextTagOpenS();
                    }
                    #endregion
                    #region text
                    else {
                        StringBuilder SB = null;
                        int c = 0;
                        char c1;
                        
                        // Consumes text up to and including '<', or up to the end of the stream.
                        while((c1 = read()) != '<' && c1 != (char) 0xffff) {
                            readbuf[c++] = c1;
                            if(c == readbuf.Length)
                            {
                                if (SB == null)
                                {
                                    SB = new StringBuilder(readbuf.Length);
                                }
                                SB.Append(readbuf);
                                c = 0;
                            }
                        }

                        string str;
                        if (SB != null)
                        {
                            SB.Append(readbuf, 0, c);
                            // Leading whitespace was already removed by skipWsS; this removes
                            // trailing whitespace, matching the Trim done by the string parser.
                            while(SB.Length > 0 && ((c1 = SB[SB.Length - 1]) == ' ' || c1 == '\t' || c1 == '\r' || c1 == '\n'))
                                SB.Length--;
                            str = SB.ToString();
                        }
                        else
                        {
                            while(c > 0 && ((c1 = readbuf[c - 1]) == ' ' || c1 == '\t' || c1 == '\r' || c1 == '\n'))
                                c--;
                            str = new String(readbuf, 0, c);
                        }
                    
                        // Empty means '<' came straight after the whitespace, so no text node is
                        // made.
                        if(str.Length > 0) {
                            if(first)
                                CoreTypes.TryThrowXmlDocException("Document must not contain #text nodes as children.");
                        
                            XmlNode namenode = new XmlNode(XmlNodeType.Text, null, cur, HttpUtil.HtmlDecode(str));
                            cur.AddChild(namenode);
                        }
                    }
                    #endregion
                    #region comment
                    // The '<' is already consumed, so the check looks for "!--".
                    if(checkCommentS()) {
                        skipCommentS();
                    }
                    #endregion
                    #region closing tag
                    else if(peek() == '/') {
                        nextTagCloseS();
                        // The closing tag of the root ends parsing, so anything after it in the
                        // stream is not read.
                        if(ReferenceEquals(cur, outerThis))
                            break;
                        else
                            cur = cur.Parent ?? outerThis;
                    }
                    #endregion
                    else if(!eof())
                    {
                        // readNameS2 peeks the delimiter without consuming it, so a '>' or '/'
                        // right after the name is still there for the attribute loop.
                        string name = readNameS2().TrimEnd(Array.Empty<char>());
                    #region opening tag
                        XmlNode dom = null;
                        bool notagname = false;
                        if(name[0] != '?' && name[0] != '!') {
                                dom = new XmlNode(XmlNodeType.Element, name, cur);
                        }
                        else {
                            notagname = true;
                        }
                        if(!notagname) {
                            if(first) {
                                // As in the string parser, the first element names the document
                                // and its children attach directly to it.
                                outerThis.Name = dom.Name;
                                cur = outerThis;
                                first = false;
                            }
                            else {
                                cur.AddChild(dom);
                                cur = dom;
                            }
                        }

                        skipWsS();
                        while(!eof()) {
                            char c = peek();
                            if(c == '>') {
                                skip();
                                break;
                            }
                            if(c == '?' || c == '/') {
                                // Consumes "/>" or "?>"; a self-closing element returns cur to its
                                // parent.
                                skip();
                                skip();
                                if(notagname)
                                    break;
                                cur = cur.Parent;
                                break;
                            }
                            
                            // readNameS consumes its delimiter. For a="x" it eats '=', so peek
                            // shows the quote; for a = "x" it stops on the space, skipWsS reaches
                            // '=', and the branch below consumes it.
                            string key = readNameS();
                            skipWsS();
                            if(peek() == '=') {
                                skip();
                                skipWsS();
                            }
                            // readValueS consumes both quotes, so the next step starts behind the
                            // value.
                            string val = readValueS();
                            skipWsS();
                            if(!notagname) {
                                cur.AddAttribute(key, HttpUtil.HtmlDecode(val));
                            }
                        }
                        #endregion
                    }
                }
                }
                catch (Exception ex)
                {
                    // StreamReader reads ahead in blocks, so this position reflects how far the
                    // stream was read, not the exact failing character.
                    var pos = TryGetStreamPosition(stream);
                    CoreTypes.TryThrowXmlDocException(
                        "Supplied XML is not valid" + (pos > -1 ? " (file position " + pos + ")." : "."),
                    ex);
                }
            finally
                {
                    // Releasing peekBuf means a second parseStream call on the same instance would
                    // fail.
                    _sr = null;
                    peekBuf = null;
                }
            }
        
            #region Stream Methods
            private bool eof()
            {
                // With an empty ring buffer, end of input is whatever the reader reports.
                if (peekCur == peekEnd)
                {
                    return _sr.EndOfStream;
                }
                return false;
            }

            private char read()
            {
                char res;
                if (peekCur == peekEnd)
                {
                    peekCur = 0;
                    // Refills from the start of the array with at most MaxPeek - 1 characters, so
                    // peekEnd stays inside the array; a full buffer has peekCur 0 and peekEnd 4095
                    // and is not mistaken for empty.
                    peekEnd = _sr.ReadBlock(peekBuf, 0, (MaxPeek - 1));
                // After a refill the recursive call returns the first buffered character; a refill
                // that got nothing yields 0xffff as the end marker.
                if (peekEnd != 0) return read();
                    return (char)0xffff;
                }

                res = peekBuf[peekCur];
                peekCur = (peekCur + 1) & (MaxPeek - 1);
                return res;
        }

            private void skip()
        {
                if (peekCur == peekEnd)
                {
                    // Nothing is buffered, so one character is consumed straight from the reader.
                    _sr.Read();
                    return;
                }
                peekCur = (peekCur + 1) & (MaxPeek - 1);
        }

            private char peek(int i)
            {
                // Number of buffered characters; with a wrapped range, peekCur 4090 and peekEnd 2
                // give -4088 + 4096 = 8.
                int cnt = peekEnd - peekCur;
                if (cnt < 0) cnt += MaxPeek;
                // Pulls single characters from the reader into the ring until index i is buffered;
                // a -1 from Read at the end is stored as 0xffff. On an empty buffer peek(2) reads
                // three characters and returns the third.
                while (cnt <= i)
                {
                    peekBuf[peekEnd] = (char) _sr.Read();
                    peekEnd = (peekEnd + 1) & (MaxPeek - 1);
                    cnt++;
                }
                return peekBuf[(peekCur + i) & (MaxPeek - 1)];
            }

            private char peek()
            {
                // Peek returns -1 at the end, and its cast to char is 0xffff, the same end marker
                // the callers test for.
                if(peekCur == peekEnd) return (char)_sr.Peek();
                return peekBuf[peekCur];
            }

            /// <summary>
            /// Move position to the next opening tag (except comments and cdata).
            /// </summary>
            private void nextTagOpenS()
            {
            char c;
            do
            {
                // Consumes up to and including '<', or stops at the end marker.
                c = read();
            } while (c != '<' && c != (char)0xffff);
            }

            /// <summary>
            /// Move position to the next closing tag (except comments and cdata).
            /// </summary>
            private void nextTagCloseS()
            {
            char c;
            do
            {
                // Consumes up to and including '>', or stops at the end marker.
                c = read();
            } while (c != '>' && c != (char)0xffff);
            }

        /// <summary>
        /// Move position to first non-whitespace.
        /// </summary>
        private void skipWsS()
            {
                char c;
                // Reads the next character from the reader's Peek when the ring buffer is empty,
                // otherwise from the buffer, and consumes it from that same source while it is
                // whitespace.
                while (peekCur == peekEnd ? _sr.Peek() == ' ' ||
                                            (c = (char) _sr.Peek()) == '\t' || c == '\r' || c == '\n'
                                          : (c = peekBuf[peekCur]) == ' ' || c == '\t' || c == '\r' || c == '\n')
        {
                    if (peekCur == peekEnd)
                    {
                        _sr.Read();
            }
                    else peekCur = (peekCur + 1) & (MaxPeek - 1);
        }
        }

        /// <summary>
        /// Move position to the end of a comment.
        /// </summary>
            private void skipCommentS()
            {
            char p2, p3;
            p2 = p3 = ' ';
            while (!eof())
                {
                char c1 = read();
                // p3 is the previous character and p2 the one before it, so this stops after
                // consuming the '>' of "-->"; at the end of the stream the loop ends without it.
                if (c1 == '>' && p3 == '-' && p2 == '-') break;
                p2 = p3;
                p3 = c1;
            }
        }

            #region Read strings

            /// <summary>
            /// Read tag names from current position for streams.
            /// </summary>
            private string readNameS()
                {
                // Reads attribute keys; it consumes its delimiter, which is '=', space, '"', tab
                // or the end of the stream.
                int count = 0;
                StringBuilder SB = null;
                while (true)
                    {
                    char c;
                    if (peekCur == peekEnd)
                    {
                        peekCur = 0;
                        peekEnd = _sr.ReadBlock(peekBuf, 0, (MaxPeek - 1));
                        // Same refill as in read, after which read returns the first buffered
                        // character and advances.
                        if (peekEnd != 0) c = read(); else c = char.MaxValue;
                    }
                    else
                    {
                        c = peekBuf[peekCur]; peekCur = (peekCur + 1) & (MaxPeek - 1);
                    }
                    if (c == '=' || c == ' ' || c == '"' || c == '\t' || c == char.MaxValue) break;
                    cbuf[count++] = c;
                    
                    // A full cbuf is moved into the builder; a 150-character name flushes twice
                    // (128) and leaves 22 in cbuf for the final append.
                    if (count == 64)
                        {
                        if (SB == null) SB = new StringBuilder(80);
                        SB.Append(cbuf);
                            count = 0;
                        }
                    }
                if (SB != null)
                    {
                    SB.Append(cbuf, 0, count);
                    return SB.ToString();
                }
                return new String(cbuf, 0, count);
            }

            private string readNameS2()
            {
                // Reads element names after '<'; each character is only consumed once it is known
                // not to be a delimiter, and '?' is allowed as the first character only, so "?xml"
                // stays whole.
                int count = 0;
                StringBuilder SB = null;
                bool first = true;
                char c;
                            while (true)
                {
                    if (peekCur == peekEnd)
                    {
                        // An empty ring buffer means peeking the reader directly; -1 at the end
                        // becomes char.MaxValue and ends the loop.
                        c = (char)_sr.Peek();
                    }
                    else
                    {
                        c = peekBuf[peekCur];
                    }
                    if (c == ' ' || c == '/' || c == '\t' || c == '>' || c == '\r' || c == '\n'
                        || (c == '?' && !first) || c == char.MaxValue)
                        break;
                cbuf[count++] = c;
                {
                    if (count == 64)
                    {
                        if (SB == null) SB = new StringBuilder(80);
                        SB.Append(cbuf);
                        count = 0;
                    }
                }
                    first = false;
                if (peekCur == peekEnd)
                {
                    _sr.Read();
                }
                else
                {
                    peekCur = (peekCur + 1) & (MaxPeek - 1);
                }
            }
                if (SB != null)
                {
                    SB.Append(cbuf, 0, count);
                    return SB.ToString();
                }
                return new String(cbuf, 0, count);
            }

            private String readValueS()
            {
                int count = 0;
                StringBuilder SB = null;
                // The first character is consumed as the opening quote; unless it is '"', the
                // value runs to the next '\''.
                char c = peek() == '"' ? '"' : '\'';
                skip();
                while (true) {
                    char c1;
                    if (peekCur == peekEnd)
                    {
                        peekCur = 0;
                        peekEnd = _sr.ReadBlock(peekBuf, 0, (MaxPeek - 1));
                        if (peekEnd != 0) c1 = read(); else c1 = char.MaxValue;
                    }
                    else
                    {
                        c1 = peekBuf[peekCur];
                        peekCur = (peekCur + 1) & (MaxPeek - 1);
                    }
                    // Consumes the closing quote; the end of the stream also ends the value.
                    if (c1 == c || c1 == char.MaxValue) break;
                    cbuf[count++] = c1;
                    if (count == 64) {
                        if (SB == null) SB = new StringBuilder(80);
                        SB.Append(cbuf);
                        count = 0;
                    }
                }
                
                if (SB != null)
                {
                    SB.Append(cbuf, 0, count);
                    return SB.ToString();
                }
                return new String(cbuf, 0, count);
            }

        #endregion
        
            /// <summary>Can a comment start at the current position?</summary>
        /// <returns>Yes or no.
            /// </returns>
            private bool checkCommentS()
        {
            // The extra peeks move characters from the reader into the ring buffer without
            // consuming them.
            return peek() == '!' && peek(1) == '-' && peek(2) == '-';
        }

            /// <summary>Can a CDATA section start at the current position?</summary>
        /// <returns>Yes or no.
            /// </returns>
            private bool checkCDataS()
        {
                // Peeking nine characters leaves "<![CDATA[" buffered for the nine skips in
                // parseStream.
                return peek() == '<' && peek(1) == '!' && peek(2) == '[' && peek(3) == 'C' && peek(4) == 'D' && peek(5) == 'A' && peek(6) == 'T' && peek(7) == 'A' && peek(8) == '[';
        }
        #endregion
        }
    }
    
    internal static class XmlHelperExtensions
    {    
        public static Core.CaseInsensitiveString GetId(this XmlNode n)
        {
            // Reads the "id" attribute through the node's Get<T> as a CaseInsensitiveString.
            return n.Get<Core.CaseInsensitiveString>("id");
        }
        
        public static IEnumerable<XmlNode> Traverse(this XmlNode node)
        {
            node.CheckNotNull("node");
            // Wraps the node so the generic tree extensions can walk it, then unwraps each result
            // back to its XmlNode.
            return Common.Extensions.TreeOperationExtensions.Traverse(new XmlNodeTraverser(node)).Select(nt => nt.Node);
        }

        public static IEnumerable<XmlNode> Parents(this XmlNode node)
        {
            node.CheckNotNull("node");
            // Same wrapping as Traverse, going up through parents instead of down through
            // children.
            return Common.Extensions.TreeOperationExtensions.Parents(new XmlNodeTraverser(node)).Select(nt => nt.Node);
        }

        /// <summary>
        /// Adapter that exposes an XmlNode's children and parent through the tree operation
        /// interfaces.
        /// </summary>
        internal class XmlNodeTraverser : Common.Extensions.TreeOperationExtensions.IGetChildren<XmlNodeTraverser>, Common.Extensions.TreeOperationExtensions.IGetParent<XmlNodeTraverser>
        {
            public XmlNode Node { get; }

            public XmlNodeTraverser(XmlNode node)
            {
                node.CheckNotNull("node");
                Node = node;
            }

            public IEnumerable<XmlNodeTraverser> GetChildren()
            {
                // A node whose Children is null is treated as having none.
                if(Node.Children != null)
                {
                    // The Select is lazy, so new wrappers are created each time the result is
                    // enumerated.
                    return Node.Children.Select(n => new XmlNodeTraverser(n));
                }
                return Enumerable.Empty<XmlNodeTraverser>();
            }

            public XmlNodeTraverser GetParent()
            {
                if(Node.Parent != null)
                {
                    return new XmlNodeTraverser(Node.Parent);
                }
                // null marks the top of the tree for the parent walk.
                return null;
            }
        }
    }  
}
