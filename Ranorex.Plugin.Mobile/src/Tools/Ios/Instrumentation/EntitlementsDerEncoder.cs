/*
 * Encodes an entitlements dictionary as a DER byte blob by writing ASN.1 tag, length and content
 * bytes by hand. GetEntitlementsDer wraps everything in a 0x31 tag. GetEntitlementsDerPlist writes
 * one 0x30 sequence per key/value pair, holding the key as a UTF8String followed by the encoded
 * value. GetEntitlementsDerObject picks the encoding by runtime type and recurses through
 * GetEntitlementsDerArray for lists. Strings use Asn1Utils directly and booleans are built byte by
 * byte; integers, octets, null and times come from Asn1Builder with its wrapping header removed.
 * Values of any other type raise NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SysadminsLV.Asn1Parser;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    internal static class EntitlementsDerEncoder
    {
        public static byte[] GetEntitlementsDer(Dictionary<string, object> entitlements)
        {
            // The outer tag is 0x31, unlike the 0x30 used for each pair and for arrays.
            byte outerSequenceTag = 0x31;
            using (var memStream = new MemoryStream())
            using (var outerBinaryWriter = new BinaryWriter(memStream))
            {
                byte[] derEntitlementsList = GetEntitlementsDerPlist(entitlements);
                outerBinaryWriter.Write(outerSequenceTag);
                outerBinaryWriter.Write(GetEntitlementsLength(derEntitlementsList.Length));
                outerBinaryWriter.Write(derEntitlementsList);

                return memStream.ToArray();
            }
        }

        /// <summary>
        /// Encodes a DER length. Below 128 it is a single byte; otherwise it is 0x81, 0x82 or 0x83
        /// followed by one to three big-endian bytes. For example, 300 gives 0x82 0x01 0x2C (300 /
        /// 256 = 1, 300 % 256 = 44), and 70000 gives 0x83 0x01 0x11 0x70. Lengths of 16777216 or
        /// more throw.
        /// </summary>
        private static byte[] GetEntitlementsLength(int length)
        {
            if(length < 128)
            {
                return new byte[] { (byte) length };
            }
            if(length < 256)
            {
                return new byte[] { 0x81, (byte) length };
            }
            if(length < 65536)
            {
                // shrink / 256 is 256, so the two bytes are the high and the low byte of the
                // length.
                int shrink = 65536;
                return new[] {
                               (byte)0x82,
                               (byte) (length / (shrink/256)),
                               (byte) (length % (shrink / 256)),
                               };
            }
            if(length < 16777216)
            {
                // The middle byte is length / 256 cut to its low eight bits by the byte cast; for
                // 70000 that quotient is 273, which becomes 0x11.
                return new[] {
                               (byte)0x83,
                               (byte) (length/65536),
                               (byte) (length / (65536/256)),
                               (byte) (length % 256),
                               };
            }
            throw new NotSupportedException("Unsupported length of fields in entitlements: " + length);
        }

        private static byte[] GetEntitlementsDerPlist(Dictionary<string, object> entitlements)
        {
            byte sequenceTag = 0x30;
            using (var memStream = new MemoryStream())
            using (var outerBinaryWriter = new BinaryWriter(memStream))
            {
                // Pairs are written in the dictionary's enumeration order; no sorting by key is
                // done here.
                foreach(KeyValuePair<string, object> entitlement in entitlements)
                {
                    //outer type
                    outerBinaryWriter.Write(sequenceTag);

                    byte[] derEntitlementsString = GetEntitlementsDerString(entitlement.Key);
                    byte[] derEntitlementsObject = GetEntitlementsDerObject(entitlement.Value);
                    // Both parts are encoded before anything is written, because the pair's length
                    // bytes must come ahead of its content.
                    int totalLength = derEntitlementsString.Length + derEntitlementsObject.Length;
                    outerBinaryWriter.Write(GetEntitlementsLength(totalLength));
                    outerBinaryWriter.Write(derEntitlementsString);
                    outerBinaryWriter.Write(derEntitlementsObject);
                }
                return memStream.ToArray();
            }
        }

        private static byte[] GetEntitlementsDerObject(object objectValue)
        {
            // A null value becomes an ASN.1 NULL element.
            if (objectValue == null)
            {
                return GetEntitlementsDerNull();
            }

            // The type tests run in the order null, string, bool, IList, int, byte[],
            // DateTimeOffset, and the first match decides the encoding.
            var stringValue = objectValue as string;
            if (stringValue != null)
            {
                return GetEntitlementsDerString(stringValue);
            }

            if(objectValue is bool)
            {
                var boolValue = (bool) objectValue;
                return GetEntitlementsDerBool(boolValue);
            }

            var listValue = objectValue as IList;
            if (listValue != null)
            {
                return GetEntitlementsDerArray(listValue);
            }

            // Only a boxed int reaches this branch; long, double and other numeric types fall
            // through to NotSupportedException.
            if(objectValue is int)
            {
                var integerValue = (int)objectValue;
                return GetEntitlementsDerInteger(integerValue);
            }

            var octetValue = objectValue as byte[];
            if (octetValue != null)
            {
                return GetEntitlementsDerOctet(octetValue);
            }

            if (objectValue is DateTimeOffset)
            {
                var timeValue = (DateTimeOffset)objectValue;
                return GetEntitlementsDerTime(timeValue);
            }
            throw new NotSupportedException("Unsupported type in entitlements: " + objectValue.GetType());
        }

        private static byte[] GetEntitlementsDerArray(IList listValue)
        {
            byte sequenceTag = 0x30;
            using (var memStream = new MemoryStream())
            using (var outerBinaryWriter = new BinaryWriter(memStream))
            {
                outerBinaryWriter.Write(sequenceTag);
                // The elements are encoded into a separate buffer first so that the 0x30 length
                // can be written ahead of them.
                byte[] entitlementsDerIList = GetEntitlementsDerIList(listValue);
                int actualLength = entitlementsDerIList.Length;
                outerBinaryWriter.Write(GetEntitlementsLength(actualLength));
                outerBinaryWriter.Write(entitlementsDerIList);
                return memStream.ToArray();
            }
        }

        private static byte[] GetEntitlementsDerIList(IList listValue)
        {
            using (var memStream = new MemoryStream())
            using (var outerBinaryWriter = new BinaryWriter(memStream))
            {
                // Each element goes through the same type dispatch as a dictionary value, so
                // nested lists recurse.
                foreach (var listPlistEntry in listValue)
                {
                    byte[] derEntitlementsObject = GetEntitlementsDerObject(listPlistEntry);
                    outerBinaryWriter.Write(derEntitlementsObject);
                }
                return memStream.ToArray();
            }
        }

        private static byte[] GetEntitlementsDerString(string value)
        {
            return Asn1Utils.EncodeUTF8String(value);
        }

        private static byte[] GetEntitlementsDerBool(bool value)
        {
            // Tag 0x01 (BOOLEAN), length 1, then a content byte of 0x00 for false or 0x01 for
            // true.
            byte[] retArray = new byte[3] { 0x01, 0x01, 0x00 };
            if (value)
            {
                retArray[2] = 0x01;
            }
            return retArray;
        }

        /// <summary>
        /// Takes a long for Asn1Builder.AddInteger; the only caller passes int values, which widen.
        /// </summary>
        private static byte[] GetEntitlementsDerInteger(long value)
        {
            var asnBuilder = new Asn1Builder();
            asnBuilder.AddInteger(value);
            // GetEncoded(0x30) returns the integer inside a 0x30 header, and
            // ConvertRemoveFirstTwoBytes cuts that header off to leave the bare INTEGER element.
            return ConvertRemoveFirstTwoBytes(asnBuilder.GetEncoded(0x30)); 
        }

        private static byte[] GetEntitlementsDerOctet(byte[] value)
        {
            var asnBuilder = new Asn1Builder();
            asnBuilder.AddOctetString(value);
            return ConvertRemoveFirstTwoBytes(asnBuilder.GetEncoded(0x30));
        }

        private static byte[] GetEntitlementsDerNull()
        {
            var asnBuilder = new Asn1Builder();
            asnBuilder.AddNull();
            return ConvertRemoveFirstTwoBytes(asnBuilder.GetEncoded(0x30));
        }

        private static byte[] GetEntitlementsDerTime(DateTimeOffset value)
        {
            var asnBuilder = new Asn1Builder();
            // Only the DateTime part of the offset is passed, so the UTC offset itself is not
            // encoded.
            asnBuilder.AddGeneralizedTime(value.DateTime);
            return ConvertRemoveFirstTwoBytes(asnBuilder.GetEncoded(0x30));
        }

        /// <summary>
        /// Copies everything from index 2 onward, dropping the wrapper's tag byte and a one-byte
        /// length. For example, 30 03 02 01 05 becomes 02 01 05. The header is exactly two bytes
        /// only while the wrapped content is under 128 bytes.
        /// </summary>
        private static byte[] ConvertRemoveFirstTwoBytes(byte[] asnBytes)
        {
            var retBytes = new byte[asnBytes.Length - 2];
            int i = 0;
            for(int j = 2; j < asnBytes.Length; j++)
            {
                retBytes[i] = asnBytes[j];
                i++;
            }
            return retBytes;
        }
    }
}
