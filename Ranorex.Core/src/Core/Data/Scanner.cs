/*
 * Turns regular-expression text into tokens for a parser. A static start table picks a state from
 * each token's first character, NextToken runs that state to set the token's kind and text, and
 * Scan and Peek hand out tokens from a linked list so peeked tokens are reused instead of read
 * again. Characters come from a Buffer that Init replaces with a UTF8Buffer when the stream starts
 * with a UTF-8 byte order mark, and NextCh tracks line, column and character position.
 */
using System;
using System.Collections;
using System.IO;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// Splits a regular expression into the tokens consumed by the parser.
	/// </summary>
	internal class Scanner
	{
		private const char EOL = '\n';
		private const int eofSym = 0;
		private const int maxT = 16;
		private const int noSym = 16;

		/// <summary>
		/// Maps the first character of a token to the start state of the scanner.
		/// </summary>
		private static readonly Hashtable start;

		public Buffer buffer;

		private Token t;
		private int ch;
		private int pos;
		private int charPos;
		private int col;
		private int line;
		private int oldEols;
		/// <summary>
		/// Head of the token list, the last token handed out by Scan; pt walks ahead of it for
		/// Peek.
		/// </summary>
		private Token tokens;
		private Token pt;
		/// <summary>
		/// Text of the token being built; AddCh doubles the array when it is full.
		/// </summary>
		private char[] tval = new char[128];
		private int tlen;

		static Scanner()
		{
			// Later assignments win over earlier ones, so the single entries after the range loops
			// decide the state for those characters.
			start = new Hashtable(128);

			for(int i = '0'; i <= '9'; ++i) start[i] = 1;
			for(int i = 0; i <= 35; ++i) start[i] = 4;
			for(int i = 37; i <= 39; ++i) start[i] = 4;
			for(int i = 42; i <= 44; ++i) start[i] = 4;
			start[47] = 4;
			for(int i = 58; i <= 62; ++i) start[i] = 4;
			for(int i = 64; i <= 90; ++i) start[i] = 4;
			for(int i = 95; i <= 122; ++i) start[i] = 4;
			start[124] = 4;
			for(int i = 126; i <= 65535; ++i) start[i] = 4;
			start[(int)'\\'] = 7;
			start[(int)'.'] = 2;
			start[(int)'^'] = 3;
			start[(int)'('] = 8;
			start[(int)')'] = 9;
			start[(int)'['] = 10;
			start[(int)']'] = 11;
			start[(int)'-'] = 12;
			start[(int)'{'] = 13;
			start[(int)'}'] = 14;
			start[(int)'?'] = 15;
			start[Buffer.EOF] = -1;
		}

		public Scanner(string fileName)
		{
			try
			{
				Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				this.buffer = new Buffer(stream, false);
				this.Init();
			}
			catch(IOException)
			{
				// An IOException while opening is rethrown as a plain Exception carrying the file
				// name.
				throw new Exception("Cannot open file " + fileName);
			}
		}

		public Scanner(Stream s)
		{
			this.buffer = new Buffer(s, true);
			this.Init();
		}

		/// <summary>
		/// Gets the next token, taking already peeked tokens into account.
		/// </summary>
		public Token Scan()
		{
			// Without peeked tokens a fresh token is read; otherwise the next peeked one is
			// consumed and the peek cursor moves with it.
			if(null == this.tokens.next) return this.NextToken();

			this.pt = this.tokens = this.tokens.next;
			return this.tokens;
		}

		/// <summary>
		/// Peeks the next token without consuming it.
		/// </summary>
		public Token Peek()
		{
			do
			{
				// The list only grows at its end, so repeated Peek calls without ResetPeek look
				// further ahead.
				if(null == this.pt.next)
				{
					this.pt.next = this.NextToken();
				}
				this.pt = this.pt.next;
			}
			while(this.pt.kind > maxT);

			return this.pt;
		}

		public void ResetPeek()
		{
			this.pt = this.tokens;
		}

		private void Init()
		{
			this.pos = -1;
			this.line = 1;
			this.col = 0;
			this.charPos = -1;
			this.oldEols = 0;
			this.NextCh();

			// a leading UTF-8 byte order mark switches to UTF-8 decoding
			if(this.ch == 0xEF)
			{
				this.NextCh();
				int ch1 = this.ch;
				this.NextCh();
				int ch2 = this.ch;
				// An EF byte not followed by BB BF aborts construction.
				if(ch1 != 0xBB || ch2 != 0xBF)
				{
					throw new Exception(String.Format("illegal byte order mark: EF {0,2:X} {1,2:X}", ch1, ch2));
				}
				// Column and character position restart so the mark bytes are not counted; the
				// next NextCh reads the first real character through the decoder.
				this.buffer = new UTF8Buffer(this.buffer);
				this.col = 0;
				this.charPos = -1;
				this.NextCh();
			}

			this.pt = this.tokens = new Token();
		}

		private void NextCh()
		{
			// Pending line ends are replayed first without reading the buffer.
			if(this.oldEols > 0)
			{
				this.ch = EOL;
				this.oldEols--;
				return;
			}

			this.pos = this.buffer.Pos;
			this.ch = this.buffer.Read();
			this.col++;
			this.charPos++;

			// treat a single carriage return as line end
			if(this.ch == '\r' && this.buffer.Peek() != '\n') this.ch = EOL;
			// For "\r\n" the '\r' is kept and the following '\n' counts the line.
			if(this.ch == EOL)
			{
				this.line++;
				this.col = 0;
			}
		}

		private void AddCh()
		{
			if(this.tlen >= this.tval.Length)
			{
				char[] newBuf = new char[2 * this.tval.Length];
				Array.Copy(this.tval, 0, newBuf, 0, this.tval.Length);
				this.tval = newBuf;
			}

			// At EOF nothing is appended and the scanner does not advance, so an end-of-input
			// token has empty text.
			if(this.ch != Buffer.EOF)
			{
				this.tval[this.tlen++] = (char)this.ch;
				this.NextCh();
			}
		}

		private void CheckLiteral()
		{
			// A lone comma, scanned as an ordinary kind 4 character, is reclassified as kind 13.
			if(this.t.val == ",") this.t.kind = 13;
		}

		private Token NextToken()
		{
			// Skips spaces, tabs, line feeds and carriage returns between tokens.
			while(this.ch == ' ' || (this.ch >= 9 && this.ch <= 10) || this.ch == 13)
			{
				this.NextCh();
			}

			int recKind = noSym;
			int recEnd = this.pos;
			// The start position is recorded before the first character is consumed, which
			// SetScannerBehindT needs to rewind.
			this.t = new Token() { pos = this.pos, col = this.col, line = this.line, charPos = this.charPos };

			int state;
			// Decoded values missing from the table, such as those above 65535, fall to state 0
			// and become unrecognized.
			if(start.ContainsKey(this.ch))
			{
				state = (int)start[this.ch];
			}
			else
			{
				state = 0;
			}

			this.tlen = 0;
			this.AddCh();

			switch(state)
			{
				case -1:
					this.t.kind = eofSym;
					break;
				case 0:
					this.SetUnrecognizedKind(recKind, recEnd);
					break;
				case 1:
					while(true)
					{
						// Reads a whole digit run: for "12}" the token text is "12" and scanning
						// stops at '}'.
						recEnd = this.pos;
						recKind = 1;
						if(this.ch < '0' || this.ch > '9') break;
						this.AddCh();
					}
					this.t.kind = 1;
					break;
				case 2:
					this.t.kind = 2;
					break;
				case 3:
					this.t.kind = 3;
					break;
				case 4:
					this.t.kind = 4;
					this.t.val = new string(this.tval, 0, this.tlen);
					this.CheckLiteral();
					// Returns early because the text must be set before CheckLiteral can inspect
					// it.
					return this.t;
				case 5:
					this.t.kind = 5;
					break;
				case 6:
					this.t.kind = 6;
					break;
				case 7:
					// escaped meta character
					if(this.ch == '$' || (this.ch >= '(' && this.ch <= ')') || (this.ch >= '-' && this.ch <= '.') || this.ch == '?'
						|| (this.ch >= '[' && this.ch <= '^') || this.ch == '{' || this.ch == '}')
					{
						// A backslash before a meta character gives a two-character kind 5 token
						// such as "\.".
						this.AddCh();
						this.t.kind = 5;
					}
					// escaped character class
					else if(this.ch == 'a' || this.ch == 'd' || this.ch == 'l' || this.ch == 'p' || this.ch == 'u' || (this.ch >= 'w' && this.ch <= 'x'))
					{
						// A backslash before a class letter gives a kind 6 token such as "\d".
						this.AddCh();
						this.t.kind = 6;
					}
					else
					{
						// Any other escape keeps only the backslash as text and gets kind noSym.
						this.SetUnrecognizedKind(recKind, recEnd);
					}
					break;
				case 8:
					this.t.kind = 7;
					break;
				case 9:
					this.t.kind = 8;
					break;
				case 10:
					this.t.kind = 9;
					break;
				case 11:
					this.t.kind = 10;
					break;
				case 12:
					this.t.kind = 11;
					break;
				case 13:
					this.t.kind = 12;
					break;
				case 14:
					this.t.kind = 14;
					break;
				case 15:
					this.t.kind = 15;
					break;
			}

			this.t.val = new string(this.tval, 0, this.tlen);
			return this.t;
		}

		private void SetUnrecognizedKind(int recKind, int recEnd)
		{
			// Only when a shorter token was already accepted is the text cut back to recEnd and
			// the scanner rewound; otherwise just the kind is set.
			if(recKind != noSym)
			{
				this.tlen = recEnd - this.t.pos;
				this.SetScannerBehindT();
			}
			this.t.kind = recKind;
		}

		private void SetScannerBehindT()
		{
			// Rewinds to the token start and re-reads tlen characters so ch, pos and the counters
			// match the end of the shortened token.
			this.buffer.Pos = this.t.pos;
			this.NextCh();
			this.line = this.t.line;
			this.col = this.t.col;
			this.charPos = this.t.charPos;
			for(int i = 0; i < this.tlen; i++)
			{
				this.NextCh();
			}
		}
	}
}
