/*
 * A StreamReader that skips characters XML does not allow, so text read through it carries no
 * stray control characters. Every read path funnels into the single-character Read or Peek, which
 * filter with IsLegalXmlChar. Buffers, lines and whole-stream reads therefore all see the same
 * filtered text.
 */
using System;
using System.IO;
using System.Text;

namespace Ranorex.Plugin.Mobile.XmlRpc
{
    sealed class DropInvalidXmlCharsStreamReader : StreamReader
    {
        const int Eof = -1;

        /// <summary>
        /// The second argument lets the base reader detect the encoding from a byte order mark.
        /// </summary>
        public DropInvalidXmlCharsStreamReader(Stream source) : base(source, true)
        {
        }

        /// <summary>
        /// Consumes illegal characters until a legal one is next, so Peek agrees with the following
        /// Read; end of stream yields Eof because -1 is never legal.
        /// </summary>
        public override int Peek()
        {
            for (var c = base.Peek(); ; c = base.Peek())
            {
                if (IsLegalXmlChar(c))
                    return c;
                if (base.Read() == Eof)
                    return Eof;
            }
        }

        public override int Read()
        {
            // Example: input A, 0x01, B reads as A then B, with 0x01 dropped.
            for (var c = base.Read(); ; c = base.Read())
            {
                if (IsLegalXmlChar(c)) { return c; }
                if (c == Eof) { return Eof; }
            }
        }

        public override string ReadLine()
        {
            var sb = new StringBuilder();

            while (true)
            {
                var c = Read();

                switch (c)
                {
                    case Eof:
                        // At end of stream any pending text is returned as a last line, and null
                        // only when nothing is left.
                        return sb.Length > 0 ? sb.ToString() : null;
                    case '\r':
                    case '\n':
                    {
                        // \r, \n and \r\n each end a line; the \n of a pair is consumed so it does
                        // not produce an extra empty line.
                        if (c == '\r' && Peek() == '\n') { Read(); }
                        return sb.ToString();
                    }
                    default:
                        sb.Append((char) c);
                        break;
                }
            }
        }

        public override string ReadToEnd()
        {
            const int bufferLength = 4 * 1024;
            var buffer = new char[bufferLength]; // the buffer returned by StreamReader is private
            int count;
            var sb = new StringBuilder(bufferLength);
            while ((count = Read(buffer, 0, bufferLength)) != 0)
                sb.Append(buffer, 0, count);
            return sb.ToString();
        }

        public override int ReadBlock(char[] buffer, int index, int count)
        {
            int n;
            var m = 0;

            do
            {
                // Keeps reading until count characters are filled or a read returns 0 at end of
                // stream.
                m += n = Read(buffer, index + m, count - m);
            }
            while (n > 0 && m < count);

            return m;
        }

        public override int Read(char[] buffer, int index, int count)
        {
            if (buffer == null) { throw new ArgumentNullException("buffer"); }
            if (index < 0) { throw new ArgumentOutOfRangeException("index"); }
            if (count < 0) { throw new ArgumentOutOfRangeException("count"); }
            if (buffer.Length - index < count) { throw new ArgumentException(); }

            var n = 0;

            // Reads one filtered character at a time, so fewer than count are returned only at end
            // of stream.
            do
            {
                var c = Read();
                if (c == Eof) { return n; }
                buffer[index + n++] = (char)c;
            }
            while (n < count);

            return n;
        }

        /// <summary>
        /// Surrogate code units are accepted one by one because this reader sees UTF-16 units, not
        /// whole code points.
        /// </summary>
        static bool IsLegalXmlChar(int c)
        {
            // http://www.w3.org/TR/xml/#charsets
            // Char ::= #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF] /* any Unicode character, excluding the surrogate blocks, FFFE, and FFFF. */
            // In UTF-16, characters in [#x10000-#x10FFFF] are read as two surrogate code units.
            return c == 0x9 || c == 0xA || c == 0xD || c >= 0x20 && c <= 0xD7FF || c >= 0xD800 && c <= 0xDFFF || c >= 0xE000 && c <= 0xFFFD || c >= 0x10000 && c <= 0x10FFFF;
        }
    }
}
