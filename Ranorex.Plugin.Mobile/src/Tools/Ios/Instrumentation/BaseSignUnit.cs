/*
 * Re-signs one Mach-O binary entry of an ipa package. Sign visits each slice header, requires a
 * code signature load command there, and SignSlice writes a new embedded signature into that
 * command's data; the saved binary then replaces the entry in the package. For each slice a code
 * directory is built from page hashes of the code, with requirements, Info.plist, CodeResources
 * and entitlements as special slots. It is signed as detached CMS with the first private key in
 * the PKCS#12 file named by the options. infoPListData and codeResourcesData are only read here,
 * and they are sealed only if IsBinaryEntry is true and they are set before Sign.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509.Store;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// One Mach-O binary of an ipa package that is signed anew: its embedded signature (code directory,
    /// requirements, entitlements, CMS signature) is replaced, in the space the old signature takes, in every slice.
    /// </summary>
    internal class BaseSignUnit
    {
        /// <summary>
        /// Slot number of the CMS blob wrapper within the signature super blob; the code directory
        /// uses slot 0.
        /// </summary>
        private const uint CmsSlot = 0x10000;
        /// <summary>
        /// Type under which CreateRequirements stores its single requirement entry.
        /// </summary>
        private const uint DesignatedRequirementType = 3;

        protected readonly InstrumentIpaOptions options;
        protected readonly IPathService pathService;
        protected readonly IIpaPackage ipaPackage;
        /// <summary>
        /// A null value leaves the matching slot out of the blobs handed to the code directory
        /// encoder.
        /// </summary>
        protected byte[] infoPListData;
        protected byte[] codeResourcesData;

        public BaseSignUnit(IIpaPackageEntry binaryEntry, InstrumentIpaOptions options, IPathService pathService, IIpaPackage ipaPackage)
        {
            BinaryEntry = binaryEntry.CheckNotNull(nameof(binaryEntry));
            this.options = options.CheckNotNull(nameof(options));
            this.pathService = pathService;
            this.ipaPackage = ipaPackage.CheckNotNull(nameof(ipaPackage));
        }

        /// <summary>
        /// Gets the binary; after <see cref="Sign"/> the signed one, registered in the package.
        /// </summary>
        public IIpaPackageEntry BinaryEntry { get; private set; }

        /// <summary>
        /// Whether the binary is the executable of a bundle (whose Info.plist and CodeResources the signature seals).
        /// </summary>
        protected virtual bool IsBinaryEntry { get; } = false;

        public virtual void Sign()
        {
            // SignSlice hashes these original bytes and uses each command's absolute offset to
            // find its slice within a fat file.
            var data = BinaryEntry.GetData();
            byte[] signedData;
            using (var stream = IosUtil.CreateReadonlyExposableMemoryStream(data))
            using (var machO = MachOReaderWriter.Create(stream))
            {
                foreach (var header in machO.GetHeaders())
                {
                    var signatureCommand = header.GetCommands<CodeSignatureCommand>().FirstOrDefault();
                    if (signatureCommand == null)
                    {
                        // Any slice without a signature command fails the whole binary, because
                        // the new signature is only written into the old one's space.
                        throw new MachOHeaderException($"'{BinaryEntry.Path}' has no code signature to replace.");
                    }
                    // Each slice opens the key file, reads the provisioning profile and builds its
                    // own CMS again, so a fat binary does that work once per architecture.
                    SignSlice(data, signatureCommand);
                }
                signedData = machO.Save();
            }

            // The signed bytes become a new entry under the same path, marked as binary;
            // BinaryEntry then points to it so later readers see the signed data.
            BinaryEntry = ipaPackage.CreateEntry(BinaryEntry.Path, signedData, true);
            ipaPackage.UpdateEntry(BinaryEntry);
        }

        private void SignSlice(byte[] data, CodeSignatureCommand signatureCommand)
        {
            var codeDirectoryInfo = CodeDirectoryInfo.Create(data, signatureCommand, options.codeDirectoryVersion);
            var hashInfo = codeDirectoryInfo.HashInfo;

            Pkcs12Store store;
            using (var keyStream = File.OpenRead(options.KeyPath))
            {
                // A null password is used as an empty one.
                store = new Pkcs12Store(keyStream, (options.Password ?? string.Empty).ToCharArray());
            }
            // The first alias that holds a private key supplies both the signing key and the
            // certificate; First throws if the file has no key entry.
            var alias = store.Aliases.Cast<string>().First(store.IsKeyEntry);
            var certificate = store.GetCertificate(alias).Certificate;
            // Common name of the signing certificate's subject for the requirement; it is empty if
            // the subject has no CN.
            var commonName = certificate.SubjectDN.GetValueList(X509Name.CN).Cast<string>().FirstOrDefault() ?? string.Empty;

            var provision = ProvisionPList.Create(options.ProvisionPath);
            var blobs = new Dictionary<SigningSlot, byte[]>
            {
                [SigningSlot.cdRequirementsSlot] = CreateRequirements(codeDirectoryInfo.BundleId, commonName)
            };
            if (IsBinaryEntry && infoPListData != null)
            {
                blobs[SigningSlot.cdInfoSlot] = infoPListData;
            }
            if (IsBinaryEntry && codeResourcesData != null)
            {
                blobs[SigningSlot.cdResourceDirSlot] = codeResourcesData;
            }
            // Entitlements are added only for bundle executables with a provisioning profile in
            // their own folder. An entitlements file given in the options replaces both of the
            // profile's blocks, and a null block leaves its slot out.
            if (IsBinaryEntry && HasProvisionProfile())
            {
                string entitlements = provision.EntitlementsBlock;
                byte[] entitlementsDer = provision.EntitlementsDerBlock;
                if (!string.IsNullOrEmpty(options.EntitlementsPath))
                {
                    var entitlementsPList = EntitlementsPList.Create(options.EntitlementsPath);
                    entitlements = entitlementsPList.EntitlementsBlock;
                    entitlementsDer = entitlementsPList.EntitlementsDerBlock;
                }
                if (entitlements != null)
                {
                    blobs[SigningSlot.cdEntitlementSlot] = CreateBlob(MachODefines.MAGIC_ENTITLEMENT, Encoding.UTF8.GetBytes(entitlements));
                }
                if (entitlementsDer != null)
                {
                    blobs[SigningSlot.cdEntitlementDERSlot] = CreateBlob(MachODefines.MAGIC_ENTITLEMENT_DER, entitlementsDer);
                }
            }

            // the code is hashed page by page from the start of the slice up to the signature
            var sliceStart = (int)(signatureCommand.AbsoluteOffset - signatureCommand.Offset);
            // The signature's offset within the slice equals the length of the code before it. For
            // example, AbsoluteOffset 0x14000 and Offset 0x4000 give sliceStart 0x10000 and
            // codeLimit 0x4000.
            var codeLimit = (int)signatureCommand.Offset;
            // PageSize holds the base-2 logarithm of the page size, so 12 gives 4096 bytes.
            var pageSize = 1 << codeDirectoryInfo.PageSize;
            var codeDirectory = new List<byte>(codeDirectoryInfo.EncodeData(provision.TeamIdentifier, (uint)codeLimit, blobs));
            // One hash per page, with a shorter last page, appended after the encoded directory.
            // For example, codeLimit 10000 with 4096-byte pages hashes 4096, 4096 and 1808 bytes.
            for (var page = 0; page < codeLimit; page += pageSize)
            {
                codeDirectory.AddRange(hashInfo.HashFunctionEx(data, sliceStart + page, Math.Min(pageSize, codeLimit - page)));
            }

            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(store.GetKey(alias).Key, certificate, hashInfo.CmsSignedHashName);
            generator.AddCertificates(X509StoreFactory.Create("Certificate/Collection",
                new X509CollectionStoreParameters(store.GetCertificateChain(alias).Select(c => c.Certificate).ToList())));
            // false asks for a detached signature: the CMS signs the code directory bytes but does
            // not embed them.
            var cms = generator.Generate(new CmsProcessableByteArray(codeDirectory.ToArray()), false).GetEncoded();

            // Super blob order: the code directory in slot 0, then whichever of the requirements
            // and entitlement blobs exist, and the CMS wrapper last. The Info.plist and
            // CodeResources data are not stored here and reach the signature only through
            // EncodeData.
            var entries = new List<Tuple<uint, byte[]>> { Tuple.Create(0u, codeDirectory.ToArray()) };
            entries.AddRange(new[] { SigningSlot.cdRequirementsSlot, SigningSlot.cdEntitlementSlot, SigningSlot.cdEntitlementDERSlot }
                .Where(blobs.ContainsKey)
                .Select(slot => Tuple.Create((uint)slot, blobs[slot])));
            entries.Add(Tuple.Create(CmsSlot, CreateBlob(MachODefines.MAGIC_BLOB_WRAPPER, cms)));
            var superBlob = CreateSuperBlob(MachODefines.MAGIC_SIGNATURE, entries);

            // The signature is written in place and never grown, so the old signature's size is
            // the upper limit.
            if (superBlob.Length > signatureCommand.SignatureSize)
            {
                throw new MachOHeaderException($"The new signature of '{BinaryEntry.Path}' ({superBlob.Length} bytes) does not fit the space of the old one ({signatureCommand.SignatureSize} bytes).");
            }
            signatureCommand.ClearData();
            Array.Copy(superBlob, signatureCommand.Data, superBlob.Length);
        }

        private bool HasProvisionProfile()
        {
            // Looks for the provisioning profile in the binary's own folder of the package.
            var provisionPath = IpaPackageEntry.PathCombineUnix(BinaryEntry.GetDirectoryPathUnix(), (CIString)ProvisionPList.ProvisionFileName);
            return ipaPackage.GetEntry(provisionPath) != null;
        }

        /// <summary>
        /// The designated requirement: this identifier, signed by a certificate that the Apple generic anchor
        /// issued, with the signing certificate's common name and the iOS developer extension.
        /// </summary>
        private static byte[] CreateRequirements(string bundleId, string commonName)
        {
            using (var stream = new MemoryStream())
            {
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_AND);
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_IDENT);
                WriteData(stream, Encoding.UTF8.GetBytes(bundleId));
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_AND);
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_APPLE_GENERIC_ANCHOR);
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_AND);
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_CERT_FIELD);
                WriteUInt(stream, 0); // leaf
                WriteData(stream, Encoding.UTF8.GetBytes("subject.CN"));
                WriteUInt(stream, (uint)MachODefines.MatchOperation.MATCH_EQUAL);
                WriteData(stream, Encoding.UTF8.GetBytes(commonName));
                WriteUInt(stream, (uint)MachODefines.ExprOp.OP_CERT_GENERIC);
                WriteUInt(stream, 1);
                // The OID words are written one by one, without the length prefix that WriteData
                // would add.
                foreach (var word in MachODefines.APPLE_IOS_OID)
                {
                    WriteUInt(stream, word);
                }
                WriteUInt(stream, (uint)MachODefines.MatchOperation.MATCH_EXISTS);

                var expression = new List<byte>(IosUtil.GetBytesFromUInt(1, false)); // expression form
                expression.AddRange(stream.ToArray());
                var requirement = CreateBlob(MachODefines.MAGIC_REQUIREMENT, expression.ToArray());
                // Wrapped twice: the expression goes into a requirement blob, and that blob
                // becomes the single entry of a requirements super blob.
                return CreateSuperBlob(MachODefines.MAGIC_REQUIREMENTS, new[] { Tuple.Create(DesignatedRequirementType, requirement) });
            }
        }

        /// <summary>
        /// The length word counts the 8 header bytes too, so a 100-byte payload gives length 108;
        /// both words are big-endian.
        /// </summary>
        private static byte[] CreateBlob(uint magic, byte[] payload)
        {
            var blob = new List<byte>(IosUtil.GetBytesFromUInt(magic, false));
            blob.AddRange(IosUtil.GetBytesFromUInt((uint)(payload.Length + 8), false));
            blob.AddRange(payload);
            return blob.ToArray();
        }

        private static byte[] CreateSuperBlob(uint magic, IList<Tuple<uint, byte[]>> entries)
        {
            // The header is magic, total length and count (12 bytes), plus an 8-byte type and
            // offset entry for each blob; the blobs follow in the same order. For example, two
            // blobs of 40 and 20 bytes get offsets 28 and 68, for a total of 88.
            var offset = 12 + 8 * entries.Count;
            using (var stream = new MemoryStream())
            {
                WriteUInt(stream, magic);
                WriteUInt(stream, (uint)(offset + entries.Sum(e => e.Item2.Length)));
                WriteUInt(stream, (uint)entries.Count);
                foreach (var entry in entries)
                {
                    WriteUInt(stream, entry.Item1);
                    WriteUInt(stream, (uint)offset);
                    offset += entry.Item2.Length;
                }
                foreach (var entry in entries)
                {
                    stream.Write(entry.Item2, 0, entry.Item2.Length);
                }
                return stream.ToArray();
            }
        }

        private static void WriteUInt(Stream stream, uint value)
        {
            // Every value is written as four big-endian bytes.
            stream.Write(IosUtil.GetBytesFromUInt(value, false), 0, 4);
        }

        private static void WriteData(Stream stream, byte[] data)
        {
            WriteUInt(stream, (uint)data.Length);
            stream.Write(data, 0, data.Length);
            // Pads with zeros to the next 4-byte boundary: 10 bytes of data get 2 padding bytes,
            // 12 get none.
            stream.Write(new byte[(4 - data.Length % 4) % 4], 0, (4 - data.Length % 4) % 4);
        }
    }
}
