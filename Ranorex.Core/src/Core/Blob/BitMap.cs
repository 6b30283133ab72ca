/*
 * Maintains an MSB-first bit array, where bit n is the (n % 8)-th bit from the top of byte n / 8.
 * Set fills or clears a run of bits and reports which bytes it touched. FindFree looks for a run
 * of clear bits, and GetFreeTailPages and ToString inspect the array.
 */
namespace Ranorex.Core.Blob
{
  using System;
  using System.Text;

  internal static class BitMap
  {
    /// <summary>
    /// RM[k] masks offsets k..7 of a byte; for example, RM[3] = 0x1f.
    /// </summary>
    static readonly byte[] RM = {
      0xff, 0x7f, 0x3f, 0x1f, 0x0f, 0x07, 0x03, 0x01, 0x00 };

    /// <summary>
    /// LM[k] masks offsets 0..k-1 and is the complement of RM[k]; for example, LM[3] = 0xe0.
    /// </summary>
    static readonly byte[] LM = {
      0x00+0x00, 0x80+0x00, 0xc0+0x00, 0xe0+0x00, 0xf0+0x00, 0xf8+0x00, 0xfc+0x00, 0xfe+0x00, 0xff+0x00 };



    public static void Set(byte[] bits, int position, int width, bool value)
    {
      int fromIndex;
      int byteLen;
      Set(bits, position, width, value, out fromIndex, out byteLen);
    }

    /// <summary>
    /// returns the modified byte region: fromIndex and byteLen
    /// </summary>
    public static void Set(byte[] bits, int position, int width, bool value, out int fromIndex, out int byteLen)
    {
      if (width <= 0)
        throw new ArgumentException("Width must be >0", "width");

      int end = position + width;
      int startByteIdx = position >> 3;
      int startBit = position - (startByteIdx << 3);

      int endByteIdx = (end-1) >> 3;
      // endBit is one past the last offset in the last byte and lies in 1..8. For example,
      // position 6 and width 5 give bytes 0..1, startBit 6 and endBit 3.
      int endBit = end - (endByteIdx << 3);

      fromIndex = startByteIdx;
      byteLen = (endByteIdx - startByteIdx) + 1;

      if (value)
      {
        // Position 3 with width 4 sets RM[3] & LM[7] = 0x1e and keeps the 0xe1 bits of the old
        // byte.
        if (startByteIdx == endByteIdx)
          bits[startByteIdx] = (byte)((RM[startBit] & LM[endBit]) | ((LM[startBit] | RM[endBit]) & bits[startByteIdx]));
        else
        {
          // In the position 6, width 5 example, byte 0 gets 0x03 and byte 1 gets 0xe0; any bytes
          // in between become 0xff.
          bits[startByteIdx] = (byte)(RM[startBit] | (LM[startBit] & bits[startByteIdx]));
          for (int i = startByteIdx+1; i < endByteIdx; i++)
            bits[i] = 0xff;
          bits[endByteIdx] = (byte)(LM[endBit] | (RM[endBit] & bits[endByteIdx]));
        }
      }
      else
      {
        if (startByteIdx == endByteIdx)
          bits[startByteIdx] = (byte)((LM[startBit] | RM[endBit]) & bits[startByteIdx]);
        else
        {
          bits[startByteIdx] = (byte)(LM[startBit] & bits[startByteIdx]);
          for (int i = startByteIdx+1; i < endByteIdx; i++)
            bits[i] = 0;
          bits[endByteIdx] = (byte)(RM[endBit] & bits[endByteIdx]);
        }
      }
    }


    /// <summary>
    /// Returns the start bit of the first run of width clear bits, or -1 if there is none; a run
    /// may cross byte boundaries.
    /// </summary>
    public static int FindFree(byte[] bits, int width)
    {
      int bitsLen = bits.Length;
      int freeCount = 0;
      int freeStartIdx = -1;
      for (int byteIdx = 0; byteIdx < bitsLen; byteIdx++)
      {
        byte cur = bits[byteIdx];

        //skip when all are occupied
        if (cur == 0xff)
        {
          freeCount = 0;
          freeStartIdx = -1;
          continue;
        }

        int bitMask = 0x80;
        int bitOffset = 0;
        while (bitMask > 0)
        {
          if ((cur & bitMask) > 0) //occupied?
          {
            freeCount = 0;
            freeStartIdx = -1;
          }
          else
          {
            freeCount++;
            if (freeStartIdx == -1)
              freeStartIdx = (byteIdx << 3) + bitOffset;
            if (freeCount >= width)
              return freeStartIdx;
          }

          bitMask >>= 1;
          bitOffset++;
        }
      }
      return -1; //not found
    }


    /// <summary>
    /// The result counts trailing all-zero bytes, not bits.
    /// </summary>
    public static int GetFreeTailPages(byte[] bits)
    {
      int count = 0;
      int lastIdx = bits.Length;
      while (lastIdx-- > 0)
      {
        if (bits[lastIdx] != 0)
          break;
        count++;
      }
      return count;
    }


    public static string ToString(byte[] bits)
    {
      StringBuilder sb = new StringBuilder();
      int bitsLen = bits.Length;
      for (int byteIdx = 0; byteIdx < bitsLen; byteIdx++)
      {
        byte cur = bits[byteIdx];
        int bitMask = 0x80;
        int bitOffset = 7;
        // The post-decrement gives eight passes, for offsets 7 down to 0.
        while (bitOffset-- >= 0)
        {
          sb.Append((cur & bitMask) > 0 ? "1" : "0");
          bitMask >>= 1;
        }
      }
      return sb.ToString();
    }
  }
}
