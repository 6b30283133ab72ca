/*
 * Decodes UTF-8 byte sequences from the wrapped buffer into code point values, one per Read call.
 */
namespace Ranorex.Core.Data
{
	internal class UTF8Buffer : Buffer
	{

		public UTF8Buffer(Buffer b) : base(b) {}

		public override int Read()
		{
	        int ch;
	        // Stray continuation bytes are skipped until an ASCII byte, a lead byte or EOF.
	        do {
	            ch = base.Read();
	            // until we find a utf8 start (0xxxxxxx or 11xxxxxx);
	            // and ignore eof or 10xxxxxx
	        } while (ch >= 128 && ((ch & 0xC0) != 0xC0 && ch != EOF));
	        // Two-byte example: C3 A4 gives (0x03 << 6) | 0x24 = 0xE4.
	        if (ch >= 128 && ch != EOF) {
	            // Masks are tested from the longest prefix down because an F0 lead byte also
	            // matches the E0 and C0 tests.
	            if ((ch & 0xF0) == 0xF0) {
	                // 11110xxx
	                int c1 = ch & 0x07; ch = base.Read();
	                // 10xxxxxx
	                int c2 = ch & 0x3F; ch = base.Read();
	                // 10xxxxxx
	                int c3 = ch & 0x3F; ch = base.Read();
	                // 10xxxxxx
	                int c4 = ch & 0x3F; ch = (((((c1 << 6) | c2) << 6) | c3) << 6) | c4;
	            } else if ((ch & 0xE0) == 0xE0) {
	                // 1110xxxx
	                int c1 = ch & 0x0F; ch = base.Read();
	                // 10xxxxxx
	                int c2 = ch & 0x3F; ch = base.Read();
	                // 10xxxxxx
	                int c3 = ch & 0x3F; ch = (((c1 << 6) | c2) << 6) | c3;
	            } else if ((ch & 0xC0) == 0xC0) {
	                // 110xxxxx
	                int c1 = ch & 0x1F; ch = base.Read();
	                // 10xxxxxx
	                int c2 = ch & 0x3F; ch = (c1 << 6) | c2;
	            }
			}
			return ch;
		}
	}
}
