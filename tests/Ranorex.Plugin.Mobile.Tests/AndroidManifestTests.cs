using System;
using System.IO;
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
        private const string Manifest =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" " +
            "xmlns:tools=\"http://schemas.android.com/tools\" package=\"com.example.app\">\n" +
            "  <application android:label=\"App\" android:debuggable=\"false\">\n" +
            "    <activity android:name=\".Main\" />\n" +
            "  </application>\n" +
            "</manifest>\n";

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
            File.WriteAllBytes(reused, new byte[64 * 1024]);

            WriteBinary(fresh);
            WriteBinary(reused);

            Assert.Equal(File.ReadAllBytes(fresh), File.ReadAllBytes(reused));
        }

        private void WriteBinary(string fileName)
        {
            var manifest = new AndroidManifest(null, new InstrumentationFeatureFlags("-nores"));
            var doc = manifest.ReadAndroidManifest(Path.Combine(dir, "AndroidManifest.xml"));
            manifest.WriteAndroidManifest(doc, fileName);
        }
    }
}
