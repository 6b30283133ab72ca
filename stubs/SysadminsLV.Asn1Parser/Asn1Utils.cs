// Stand-in for the SysadminsLV.Asn1Parser library (not served by a registry): the DER helpers the
// mobile plug-in calls, handing on to BouncyCastle's DER types.
using System.IO;
using Org.BouncyCastle.Asn1;

namespace SysadminsLV.Asn1Parser
{
    public static class Asn1Utils
    {
        public static byte[] EncodeUTF8String(string value)
        {
            return new DerUtf8String(value).GetDerEncoded();
        }

        internal static void WriteLength(Stream stream, int length)
        {
            if (length < 128)
            {
                stream.WriteByte((byte)length);
                return;
            }
            var bytes = new System.Collections.Generic.List<byte>();
            for (var rest = length; rest > 0; rest >>= 8)
            {
                bytes.Insert(0, (byte)(rest & 0xff));
            }
            stream.WriteByte((byte)(0x80 | bytes.Count));
            stream.Write(bytes.ToArray(), 0, bytes.Count);
        }
    }
}
