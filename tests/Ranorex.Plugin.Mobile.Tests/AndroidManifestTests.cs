/*
 * Checks the Android manifest writer used with -nores. It reads a text AndroidManifest.xml from a
 * per-test temporary directory and writes it as binary XML. Writing over a larger existing file
 * must give the same bytes as a fresh write. The namespace start and end chunks must balance. A
 * UTF-8 string pool must keep non-ASCII text and long strings through a binary encode and decode.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Plugin.Mobile.Tools.Android.Instrumentation;
using Xunit;

namespace Ranorex.Plugin.Mobile.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// The Android instrumentation without resource decompiling (-nores) reads AndroidManifest.xml and writes it back
    /// as compiled binary xml, which goes to the packager as it is.
    /// </summary>
    public class AndroidManifestTests : IDisposable
    {
        /// <summary>
        /// The root element declares two namespaces, android and tools, which is where the count of
        /// 2 in the chunk test comes from.
        /// </summary>
        private const string Manifest =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" " +
            "xmlns:tools=\"http://schemas.android.com/tools\" package=\"com.example.app\">\n" +
            "  <application android:label=\"App\" android:debuggable=\"false\">\n" +
            "    <activity android:name=\".Main\" />\n" +
            "  </application>\n" +
            "</manifest>\n";

        /// <summary>
        /// A new GUID per test instance, so tests running side by side never share files. Dispose
        /// removes the whole directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxmanifest-" + Guid.NewGuid().ToString("N"));

        public AndroidManifestTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "AndroidManifest.xml"), Manifest);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ManifestWrittenOverALongerFileHasNoTrailingBytes()
        {
            var fresh = Path.Combine(dir, "fresh.xml");
            var reused = Path.Combine(dir, "reused.xml");
            // The reused file starts as 64 KiB of zeros. It can only end up equal to the fresh
            // file if the writer cuts off whatever lies past its own output.
            File.WriteAllBytes(reused, new byte[64 * 1024]);

            WriteBinary(fresh);
            WriteBinary(reused);

            Assert.Equal(File.ReadAllBytes(fresh), File.ReadAllBytes(reused));
        }

        [Fact]
        public void EncodedManifestEndsEveryNamespaceItStarts()
        {
            var binary = Path.Combine(dir, "binary.xml");

            WriteBinary(binary);

            // chunk types: 0x0100 starts a namespace, 0x0101 ends one
            var types = ChunkTypes(File.ReadAllBytes(binary));
            // Two namespaces are started on the root element, so two start chunks and two end
            // chunks are expected.
            Assert.Equal(2, types.Count(t => t == 0x0100));
            Assert.Equal(2, types.Count(t => t == 0x0101));
        }

        [Fact]
        public void Utf8StringPoolKeepsNonAsciiAndLongStrings()
        {
            // A name of 151 characters, together with the label "Café" (whose é takes two UTF-8
            // bytes, so byte and character counts differ), tests long and non-ASCII strings.
            var name = "." + new string('M', 150);
            var decoder = new AxmlDecode();
            decoder.TextDecode(System.Text.Encoding.UTF8.GetBytes(
                Manifest.Replace("\"App\"", "\"Café\"").Replace("\".Main\"", "\"" + name + "\"")));
            // as read from a binary manifest whose string pool is UTF-8
            decoder.AxmlStringsUtf8Encoding = true;

            byte[] binary;
            using (var encoder = new AxmlEncode())
                binary = encoder.BinaryEncoder(decoder).ToArray();
            // Decoding the encoder's output again shows whether both strings survived the UTF-8
            // pool.
            var doc = new AxmlDecode().BinaryDecode(binary);

            Assert.Equal("Café", doc.SelectSingleNode("/manifest/application").Attributes["android:label"].Value);
            Assert.Equal(name, doc.SelectSingleNode("/manifest/application/activity").Attributes["android:name"].Value);
        }

        private void WriteBinary(string fileName)
        {
            // The feature flags carry -nores, the mode the class summary describes.
            var manifest = new AndroidManifest(null, new InstrumentationFeatureFlags("-nores"));
            var doc = manifest.ReadAndroidManifest(Path.Combine(dir, "AndroidManifest.xml"));
            manifest.WriteAndroidManifest(doc, fileName);
        }

        /// <summary>
        /// The types of the chunks inside the main chunk (each: 2-byte type, 2-byte header size, 4-byte size).
        /// </summary>
        private static ushort[] ChunkTypes(byte[] data)
        {
            // The main chunk's total size sits at offset 4. Its own 8-byte header ends at 8, where
            // the first inner chunk starts. Each step adds that chunk's size from pos+4, so a
            // first chunk of 0x200 bytes puts the next at 0x208. The loop stops when pos reaches
            // the total.
            var total = BitConverter.ToUInt32(data, 4);
            var types = new System.Collections.Generic.List<ushort>();
            for (uint pos = 8; pos < total; pos += BitConverter.ToUInt32(data, (int)pos + 4))
            {
                types.Add(BitConverter.ToUInt16(data, (int)pos));
            }
            return types.ToArray();
        }
    }
}
