// Stand-in for the SysadminsLV.Asn1Parser library (not served by a registry): the DER builder the
// mobile plug-in's entitlements encoder calls, handing on to BouncyCastle's DER types.
using System;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Math;

namespace SysadminsLV.Asn1Parser
{
    public class Asn1Builder
    {
        private readonly MemoryStream content = new MemoryStream();

        public Asn1Builder AddInteger(long value)
        {
            return Add(new DerInteger(BigInteger.ValueOf(value)));
        }

        public Asn1Builder AddOctetString(byte[] value)
        {
            return Add(new DerOctetString(value));
        }

        public Asn1Builder AddNull()
        {
            return Add(DerNull.Instance);
        }

        public Asn1Builder AddGeneralizedTime(DateTime value)
        {
            return Add(new DerGeneralizedTime(value));
        }

        /// <summary>
        /// The added elements inside one element with the given tag (definite length).
        /// </summary>
        public byte[] GetEncoded(byte outerTag = 0x30)
        {
            var inner = content.ToArray();
            var result = new MemoryStream();
            result.WriteByte(outerTag);
            Asn1Utils.WriteLength(result, inner.Length);
            result.Write(inner, 0, inner.Length);
            return result.ToArray();
        }

        private Asn1Builder Add(Asn1Encodable value)
        {
            var encoded = value.GetDerEncoded();
            content.Write(encoded, 0, encoded.Length);
            return this;
        }
    }
}
