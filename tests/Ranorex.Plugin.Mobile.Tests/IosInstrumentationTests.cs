/*
 * Each test gets a temporary folder holding a new RSA key and a self-signed certificate in a
 * password-protected PKCS#12 file, plus a provisioning profile that embeds that certificate. An
 * automation library file is also written where IosPaths says the plug-in keeps it. A test packs a
 * hand-built 64-bit Mach-O executable into an ipa and runs IosInstrumentation with that key,
 * password and profile. The success case reads the output binary's load commands and takes the
 * code-signature superblob apart by hand with SuperBlobEntries, ReadUInt and Payload. The
 * encrypted case must be refused before any output ipa exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation;
using Xunit;

namespace Ranorex.Plugin.Mobile.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// The iOS instrumentation links the automation library into an app's main binary and signs the app anew with
    /// the user's key and provisioning profile. The app here is a small Mach-O executable with a code directory
    /// made by the test, packed as an ipa.
    /// </summary>
    public class IosInstrumentationTests : IDisposable
    {
        private const string BundleId = "com.example.app";
        private const string TeamId = "TEAMID1234";
        private const string Password = "secret";
        /// <summary>
        /// 0x4000 = 16384 bytes of code, four 4 KiB pages, which matches the four code slots
        /// declared in the code directory.
        /// </summary>
        private const int CodeLimit = 0x4000;
        /// <summary>
        /// The signature area starts right after the code, so the file is 0x4000 + 0x2000 = 0x6000
        /// bytes.
        /// </summary>
        private const int SignatureSize = 0x2000;

        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so every test instance has its own
        /// folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxios-" + Guid.NewGuid().ToString("N"));
        private readonly X509Certificate certificate;
        private readonly string keyPath;
        private readonly string provisionPath;

        public IosInstrumentationTests()
        {
            Directory.CreateDirectory(dir);
            var keys = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new SecureRandom(), 2048));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            // The same name is used as issuer and subject, and both CN and OU carry TeamId.
            var name = new X509Name("CN=iPhone Developer: Test (" + TeamId + "), OU=" + TeamId);
            generator.SetSerialNumber(BigInteger.One);
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(System.DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(System.DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            // Signed with the pair's own private key; the CMS signer in the output is later
            // verified against this certificate.
            certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));

            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(certificate) });
            keyPath = Path.Combine(dir, "dev.p12");
            using (var stream = File.Create(keyPath))
            {
                // Saved under Password, the same value later passed as
                // InstrumentIpaOptions.Password.
                store.Save(stream, Password.ToCharArray(), new SecureRandom());
            }
            provisionPath = Path.Combine(dir, "dev.mobileprovision");
            File.WriteAllText(provisionPath, Provision());

            // the automation library that the plug-in ships in its tool folder (a signed Mach-O, signed anew too)
            var dylib = IosPaths().GetSpecialPath(RemotePlatform.Ios, "RxAutomation.dylib");
            Directory.CreateDirectory(Path.GetDirectoryName(dylib));
            // The library gets the unencrypted executable layout, so it holds a code-signature
            // command that can be signed anew.
            File.WriteAllBytes(dylib, MachOExecutable(encrypted: false));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void InstrumentationLinksTheLibraryAndSignsTheAppAnew()
        {
            var ipa = CreateIpa(MachOExecutable(encrypted: false));
            // The two-argument callback does nothing.
            var instrumentation = new IosInstrumentation(ipa, IosPaths(), (p, m) => { }, 0, 10,
                new InstrumentIpaOptions { KeyPath = keyPath, Password = Password, ProvisionPath = provisionPath });

            instrumentation.StartInstrumentation();

            Assert.Equal(BundleId, instrumentation.AppInfo.BundleId);
            // The output keeps the input's name with "-instrumented" added, in the same folder.
            Assert.Equal(Path.Combine(dir, "App-instrumented.ipa"), instrumentation.InstrumentedIpaFileName);
            using (var package = new IpaPackageManagerInMemory(instrumentation.InstrumentedIpaFileName))
            {
                package.Extract();
                Assert.NotNull(package.GetEntry(new Ranorex.Common.Types.CIString("Payload/App.app/RxAutomation.dylib")));
                Assert.NotNull(package.GetEntry(new Ranorex.Common.Types.CIString("Payload/App.app/_CodeSignature/CodeResources")));
                var binary = package.GetEntry(new Ranorex.Common.Types.CIString("Payload/App.app/App")).GetData();

                using (var stream = new MemoryStream(binary))
                using (var machO = MachOReaderWriter.Create(stream))
                {
                    var header = machO.GetHeaders().Single();
                    var dylib = header.GetCommands<LoadDylibCommand>().Single();
                    // The library name is stored padded with NULs, so they are trimmed before
                    // comparing.
                    Assert.Equal("@executable_path/RxAutomation.dylib", dylib.Data.Name.Data.TrimEnd('\0'));

                    var signature = header.GetCommands<CodeSignatureCommand>().Single();
                    var codeDirectory = CodeDirectoryInfo.Create(binary, signature, CodeDirectoryVersion.NO_CHANGE);
                    Assert.Equal(BundleId, codeDirectory.BundleId);
                    Assert.Equal(TeamId, codeDirectory.TeamId);

                    // the CMS blob signs the code directory with the user's certificate
                    var blobs = SuperBlobEntries(signature.Data);
                    // Detached CMS: the signed content is the whole code-directory blob (type 0),
                    // header included, and the signature bytes are the payload of blob type
                    // 0x10000.
                    var cms = new CmsSignedData(new CmsProcessableByteArray(blobs[0]), Payload(blobs[0x10000]));
                    var signer = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
                    Assert.True(signer.Verify(certificate));

                    // the code directory's first page hash is the hash of the changed binary's first page
                    var pageHash = new System.Security.Cryptography.SHA256Managed().ComputeHash(binary, 0, 0x1000);
                    // hashOffset sits at byte 16 of the code directory, after magic, length,
                    // version and flags (4 × 4 bytes); code slot 0 starts there and is 32 bytes.
                    var hashOffset = ReadUInt(blobs[0], 16);
                    Assert.Equal(pageHash, blobs[0].Skip((int)hashOffset).Take(32).ToArray());
                    Assert.True(blobs.ContainsKey(5), "entitlements");
                    // The entitlements blob must carry the profile's application identifier,
                    // TeamId + "." + BundleId.
                    Assert.Contains(TeamId + "." + BundleId, Encoding.UTF8.GetString(Payload(blobs[5])));
                }
            }
        }

        [Fact]
        public void EncryptedAppIsRefused()
        {
            var ipa = CreateIpa(MachOExecutable(encrypted: true));
            var instrumentation = new IosInstrumentation(ipa, IosPaths(), (p, m) => { }, 0, 10,
                new InstrumentIpaOptions { KeyPath = keyPath, Password = Password, ProvisionPath = provisionPath });

            var ex = Assert.Throws<NotSupportedException>(() => instrumentation.StartInstrumentation());
            Assert.Equal(MobileResources.IosInstrumentationEncryptionSystemFoundErrorMessage, ex.Message);
            // A refused app leaves no instrumented ipa behind.
            Assert.False(File.Exists(Path.Combine(dir, "App-instrumented.ipa")));
        }

        /// <summary>
        /// The plug-in's path service with its iOS paths (the Android ones wait for the plug-in's configuration).
        /// </summary>
        private static PathService IosPaths()
        {
            return new PathService(new List<Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.IPlatformPathService>
            {
                new IosPathService(new BasePathService())
            });
        }

        private string Provision()
        {
            // The certificate goes in base64 under DeveloperCertificates, and the entitlements
            // name "TEAMID1234.com.example.app" as the application identifier.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\"><dict>" +
                   "<key>DeveloperCertificates</key><array><data>" + Convert.ToBase64String(certificate.GetEncoded()) + "</data></array>" +
                   "<key>Entitlements</key><dict>" +
                   "<key>application-identifier</key><string>" + TeamId + "." + BundleId + "</string>" +
                   "<key>com.apple.developer.team-identifier</key><string>" + TeamId + "</string>" +
                   "<key>get-task-allow</key><true/></dict>" +
                   "<key>ProvisionedDevices</key><array><string>00008030-001A2B3C4D5E6F70</string></array>" +
                   "<key>TeamIdentifier</key><array><string>" + TeamId + "</string></array>" +
                   "</dict></plist>";
        }

        private string CreateIpa(byte[] binary)
        {
            var path = Path.Combine(dir, "App.ipa");
            using (var zip = new ZipFile())
            {
                zip.AddDirectoryByName("Payload/");
                zip.AddDirectoryByName("Payload/App.app/");
                // The entry name App matches CFBundleExecutable in the Info.plist below.
                zip.AddEntry("Payload/App.app/App", binary);
                zip.AddEntry("Payload/App.app/embedded.mobileprovision", File.ReadAllBytes(provisionPath));
                zip.AddEntry("Payload/App.app/Info.plist", Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\"><dict>" +
                    "<key>CFBundleIdentifier</key><string>" + BundleId + "</string>" +
                    "<key>CFBundleExecutable</key><string>App</string>" +
                    "<key>MinimumOSVersion</key><string>12.0</string>" +
                    "<key>UIDeviceFamily</key><array><integer>1</integer></array>" +
                    "</dict></plist>"));
                zip.Save(path);
            }
            return path;
        }

        /// <summary>
        /// A 64-bit ARM executable: header, code signature command (and an encryption command), zero code up to the
        /// signature, and a signature holding only a code directory (version 0x20400, SHA-256, 4 KiB pages).
        /// </summary>
        private static byte[] MachOExecutable(bool encrypted)
        {
            // 0x4000 + 0x2000 = 24576 zero bytes; everything not written below stays zero.
            var data = new byte[CodeLimit + SignatureSize];
            // Four values, 16 bytes, matching the size given as the second value; the signature's
            // offset CodeLimit and size SignatureSize follow.
            var commands = new List<uint> { 0x1D, 16, CodeLimit, SignatureSize };
            if (encrypted)
            {
                // Six values, 24 bytes, again matching the size given as the command's second
                // value.
                commands.AddRange(new uint[] { 0x2C, 24, 0x1000, 0x1000, 1, 0 });
            }
            // Eight values make a 32-byte header; the command count is 1 or 2, and the commands'
            // size is 4 × 4 = 16 or 10 × 4 = 40 bytes.
            var header = new List<uint> { 0xFEEDFACF, 0x0100000C, 0, 2, encrypted ? 2u : 1u, (uint)commands.Count * 4, 0, 0 };
            var pos = 0;
            // Written with BitConverter's byte order; the load commands follow the header directly
            // at byte 32.
            foreach (var value in header.Concat(commands))
            {
                BitConverter.GetBytes(value).CopyTo(data, pos);
                pos += 4;
            }

            var ident = Encoding.UTF8.GetBytes(BundleId + "\0");
            var team = Encoding.UTF8.GetBytes(TeamId + "\0");
            // With a 16-byte identifier and an 11-byte team ID, hashOffset = 88 + 16 + 11 + 224 =
            // 339; the seven special slots come before it, and length = 339 + 4 × 32 = 467.
            var hashOffset = 88 + ident.Length + team.Length + 7 * 32;
            var length = hashOffset + 4 * 32;
            var cd = new List<byte>();
            // Nine values, 36 bytes, with 88 as the identifier's offset.
            foreach (var value in new uint[] { 0xFADE0C02, (uint)length, 0x20400, 0, (uint)hashOffset, 88, 7, 4, CodeLimit })
            {
                cd.AddRange(BigEndian(value));
            }
            // Hash size 32, hash type 2, a zero byte, then the page size as a power of two: 2^12 =
            // 4096.
            cd.AddRange(new byte[] { 32, 2, 0, 12 });
            cd.AddRange(BigEndian(0));                              // spare2
            cd.AddRange(BigEndian(0));                              // scatter
            cd.AddRange(BigEndian((uint)(88 + ident.Length)));     // team offset
            // 36 + 4 + 4 + 4 + 4 + 36 = 88, so the identifier starts at 88 and the team ID at 104.
            cd.AddRange(new byte[4 + 8 + 24]);                      // spare3, code limit 64, exec segment
            cd.AddRange(ident);
            cd.AddRange(team);
            // Every hash slot is zero, so the page hash checked later can only come from the
            // instrumentation.
            cd.AddRange(new byte[7 * 32 + 4 * 32]);

            var blob = new List<byte>();
            // A 12-byte superblob header plus one 8-byte index entry gives 20: one blob, type 0,
            // at offset 20; total 20 + 467 = 487 bytes.
            foreach (var value in new uint[] { 0xFADE0CC0, (uint)(20 + cd.Count), 1, 0, 20 })
            {
                blob.AddRange(BigEndian(value));
            }
            blob.AddRange(cd);
            // The superblob is placed at CodeLimit, the offset the signature command names.
            blob.CopyTo(data, CodeLimit);
            return data;
        }

        /// <summary>
        /// Maps each blob type to that blob's bytes, header included; a type that appears twice
        /// keeps its last blob.
        /// </summary>
        private static Dictionary<uint, byte[]> SuperBlobEntries(byte[] superBlob)
        {
            var result = new Dictionary<uint, byte[]>();
            // The count follows magic and length at byte 8; each index entry is 8 bytes (type,
            // offset) starting at byte 12.
            var count = ReadUInt(superBlob, 8);
            for (var i = 0; i < count; i++)
            {
                var type = ReadUInt(superBlob, 12 + 8 * i);
                var offset = (int)ReadUInt(superBlob, 16 + 8 * i);
                // Each blob stores its own length at offset + 4, and that length covers its 8-byte
                // header.
                var length = (int)ReadUInt(superBlob, offset + 4);
                result[type] = superBlob.Skip(offset).Take(length).ToArray();
            }
            return result;
        }

        private static byte[] Payload(byte[] blob)
        {
            // Drops the blob's 8-byte magic and length.
            return blob.Skip(8).ToArray();
        }

        private static uint ReadUInt(byte[] data, int offset)
        {
            // Code-signing fields are big-endian, so the first byte is the highest.
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static byte[] BigEndian(uint value)
        {
            var bytes = BitConverter.GetBytes(value);
            // Reversed from BitConverter's order to get big-endian bytes for the signature
            // structures.
            Array.Reverse(bytes);
            return bytes;
        }
    }
}
