/*
 * Derives a deterministic Guid from the content of a set of objects. Serializable objects are
 * binary-serialized together as one array, and the other objects contribute the UTF-16 bytes of
 * their ToString text. All of these bytes are joined into one buffer and hashed with MD5. Equal
 * content in the same order gives the same Guid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using Ranorex.Common.Validation;

namespace Ranorex.Core
{
    internal static class ObjectIdHelper
    {
        const int HashPrime = 31;
        const int NullHashPrime = 17;
        internal static Guid ComputeGuidForObjectContent(params object[] args)
        {
            return ComputeGuidForObjectContent (args.AsEnumerable ());
        }

        internal static Guid ComputeGuidForObjectContent(IEnumerable<object> objects)
        {
            var compoundByteArray = GetBinaryDataFromObjects (objects);
            // MD5 gives exactly 16 bytes, which is the length the Guid byte-array constructor
            // requires.
            return new Guid (MD5.Create ().ComputeHash (compoundByteArray));
        }

        static byte[] GetBinaryDataFromObjects(IEnumerable<object> objects)
        {
            objects.CheckNotNull ("objects");
            // Any null element fails here, before any bytes are built.
            if (objects.Any (o => o == null)) {
                throw new ArgumentException ("objects contains an object which is null");
            }
            var byteList = new List<byte> ();
            //try to build a byte array from serializable objects
            var serializableObjects = objects.Where (o => o.GetType ().IsSerializable).ToArray ();
            if (serializableObjects.Any ()) {
                using (var memoryStream = new MemoryStream ()) {
                    var binaryFormatter = new BinaryFormatter ();
#pragma warning disable SYSLIB0011 // Type or member is obsolete
                    // All serializable objects go into a single array graph, so their relative
                    // order affects the bytes.
                    binaryFormatter.Serialize (memoryStream, serializableObjects);
#pragma warning restore SYSLIB0011 // Type or member is obsolete
                    byteList.AddRange (memoryStream.ToArray ());
                }
            }
            //for the other objects that are not serializable, get their strings and copy them into the byte array
            var nonSerializableObjects = objects.Except (serializableObjects).ToArray ();
            foreach (var o in nonSerializableObjects) {
                byteList.AddRange (GetBytes (o.ToString ()));
            }
            return byteList.ToArray ();
        }

        static byte[] GetBytes(string str)
        {
            // Each char takes two bytes, so "ab" gives 4 bytes. BlockCopy copies the raw UTF-16
            // code units with no encoder.
            var bytes = new byte[str.Length * 2];
            Buffer.BlockCopy (str.ToCharArray (), 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
