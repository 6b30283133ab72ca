using System;
using System.IO;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// Input buffer of the generated (Coco/R) scanner of the random data regular expressions:
	/// reads bytes from a stream, keeps them for going back (<see cref="Pos"/>) and returns
	/// <see cref="EOF"/> at the end.
	/// </summary>
	internal class Buffer
	{
		/// <summary>End of file; larger than any character, so it never collides with data.</summary>
		public const int EOF = char.MaxValue + 1;

		private const int MIN_BUFFER_LENGTH = 1024;
		private const int MAX_BUFFER_LENGTH = MIN_BUFFER_LENGTH * 64;

		private byte[] buf;
		private int bufStart;
		private int bufLen;
		private int fileLen;
		private int bufPos;
		private Stream stream;
		private bool isUserStream;

		public Buffer(Stream s, bool isUserStream)
		{
			stream = s;
			this.isUserStream = isUserStream;

			if (stream.CanSeek)
			{
				fileLen = (int)stream.Length;
				bufLen = Math.Min(fileLen, MAX_BUFFER_LENGTH);
				bufStart = int.MaxValue; // nothing in the buffer so far
			}
			else
			{
				fileLen = bufLen = bufStart = 0;
			}

			buf = new byte[(bufLen > 0) ? bufLen : MIN_BUFFER_LENGTH];
			if (fileLen > 0) Pos = 0; // setup buffer to position 0 (start)
			else bufPos = 0; // index 0 is already after the file, thus Pos = 0 is invalid
			if (bufLen == fileLen && stream.CanSeek) Close();
		}

		/// <summary>Continues reading where <paramref name="b"/> is (used to switch the decoding).</summary>
		protected Buffer(Buffer b)
		{
			buf = b.buf;
			bufStart = b.bufStart;
			bufLen = b.bufLen;
			fileLen = b.fileLen;
			bufPos = b.bufPos;
			stream = b.stream;
			// keep the stream open until the copy is done with it
			b.stream = null;
			isUserStream = b.isUserStream;
		}

		~Buffer()
		{
			Close();
		}

		protected void Close()
		{
			if (!isUserStream && stream != null)
			{
				stream.Close();
				stream = null;
			}
		}

		public virtual int Read()
		{
			if (bufPos < bufLen)
			{
				return buf[bufPos++];
			}
			else if (Pos < fileLen)
			{
				Pos = Pos; // shift buffer start to Pos
				return buf[bufPos++];
			}
			else if (stream != null && !stream.CanSeek && ReadNextStreamChunk() > 0)
			{
				return buf[bufPos++];
			}
			else
			{
				return EOF;
			}
		}

		public int Peek()
		{
			int curPos = Pos;
			int ch = Read();
			Pos = curPos;
			return ch;
		}

		/// <summary>The text between two positions (each byte as one character).</summary>
		public string GetString(int beg, int end)
		{
			int len = 0;
			char[] text = new char[end - beg];
			int oldPos = Pos;
			Pos = beg;
			while (Pos < end) text[len++] = (char)Read();
			Pos = oldPos;
			return new string(text, 0, len);
		}

		public int Pos
		{
			get { return bufPos + bufStart; }
			set
			{
				if (value >= fileLen && stream != null && !stream.CanSeek)
				{
					// Wanted position is after buffer and the stream is not seek-able e.g. network or console,
					// thus we have to read the stream manually till the wanted position is in sight.
					while (value >= fileLen && ReadNextStreamChunk() > 0) { }
				}

				if (value < 0 || value > fileLen)
				{
					throw new InvalidOperationException("buffer out of bounds access, position: " + value);
				}

				if (value >= bufStart && value < bufStart + bufLen)
				{
					// already in buffer
					bufPos = value - bufStart;
				}
				else if (stream != null)
				{
					// must be swapped in
					stream.Seek(value, SeekOrigin.Begin);
					bufLen = stream.Read(buf, 0, buf.Length);
					bufStart = value;
					bufPos = 0;
				}
				else
				{
					// set the position to the end of the file, Pos will return fileLen.
					bufPos = fileLen - bufStart;
				}
			}
		}

		// Read the next chunk of bytes from the stream, increases the buffer
		// if needed and updates the fields fileLen and bufLen.
		// Returns the number of bytes read.
		private int ReadNextStreamChunk()
		{
			int free = buf.Length - bufLen;
			if (free == 0)
			{
				// in the case of a growing input stream
				// we can neither seek in the stream, nor can we
				// foresee the maximum length, thus we must adapt
				// the buffer size on demand.
				byte[] newBuf = new byte[bufLen * 2];
				Array.Copy(buf, newBuf, bufLen);
				buf = newBuf;
				free = bufLen;
			}
			int read = stream.Read(buf, bufLen, free);
			if (read > 0)
			{
				fileLen = bufLen = (bufLen + read);
				return read;
			}
			// end of stream reached
			return 0;
		}
	}
}
