/*
 * Maps each file extension to its UpgraderChain and picks the upgrader for a given file. The
 * shared Instance registers the built-in upgrader factories once and validates every chain. A
 * file's version is found by locating the chain for its extension, only if the file exists, and
 * asking that chain's upgraders in turn. AssertAcceptsVersion checks that version against the
 * chain's range and result version, while GetUpgrader turns it into a no-op, single or composite
 * upgrader covering the steps from that version onward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Libs;
using Ranorex.Tools.Version6Upgrader;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Factory for <see cref="Upgrader"/>s.
    /// </summary>
    internal sealed class UpgraderFactory
    {
        public static UpgraderFactory Instance
        {
            get
            {
                // Built on first access; instance is assigned only after
                // EnsureCorrectUpgradeChains passes, so if validation throws, the field stays null
                // and the next access rebuilds from scratch.
                if (instance == null)
                {
                    var factory = new UpgraderFactory();
                    factory.RegisterUpgrader(file => new RecordTableUpgrader(file));
                    factory.RegisterUpgrader(file => new ElementRepositoryUpgrader(file));
                    factory.RegisterUpgrader(file => new TestSuiteUpgrader(file));
                    factory.RegisterUpgrader(file => new ModuleGroupTableUpgrader(file));
                    factory.RegisterUpgrader(file => new CSharpProjectUpgrader(file));
                    factory.RegisterUpgrader(file => new VisualBasicProjectUpgrader(file));
                    factory.RegisterUpgrader(file => new SolutionUpgrader(file));
                    factory.EnsureCorrectUpgradeChains();
                    instance = factory;
                }
                return instance;
            }
        }

        public IEnumerable<FileExtension> RegisteredExtensions
        {
            // Only extensions with at least one registered upgrader appear, since chains are
            // created in RegisterUpgrader.
            get { return upgraderChainsByType.Keys.Select(x => x); }
        }

        private static UpgraderFactory instance;

        private readonly IDictionary<FileExtension, UpgraderChain> upgraderChainsByType = new Dictionary<FileExtension, UpgraderChain>();

        /// <summary>
        /// Checks whether the given Common File is acceptable.
        /// </summary>
        /// <param name="file">The Common File.</param>
        /// <returns>
        /// The current version of file; null if unknown.
        /// </returns>
        /// <exception cref="System.Exception">Throws if not accepted.</exception>
        public Version AssertAcceptsVersion(AbsoluteFilePath file)
        {
            UpgraderChain acceptedChain;
            var currVersion = GetVersion(file, out acceptedChain);

            // Without a chain (no extension, missing file or unregistered extension) there is
            // nothing to check, and currVersion is null here.
            if (acceptedChain == null) return currVersion;

            if (currVersion == null)
                throw new VersionUnknownException("Upgrading from unrecognized version is not supported." +
                    "The file you are trying to open has an unknown Ranorex version.", file);

            // Every stored chain has at least one entry, so Value is present. For example, a chain
            // whose result is 9.0 rejects a file reporting 9.1 as a downgrade, while a file at
            // exactly 9.0 passes this check.
            if (acceptedChain.ResultVersion.Value < currVersion)
                throw new VersionOutOfRangeExcption("Downgrading of files is not supported. " +
                    "The file you are trying to open is greater than the current Ranorex version: " +
                    RanorexEnvironment.RanorexVersion + ".", file);

            // Only versions below the first step's range are rejected; a version between the
            // chain's upper end and its result passes here and later gets a NoOpUpgrader from
            // GetUpgrader.
            if (acceptedChain.AcceptsVersion.BeginsAfter(currVersion))
                throw new VersionOutOfRangeExcption("Upgrading from version " + currVersion + " is not supported. " +
                    "The earliest registered upgrade executor expects version in " + acceptedChain.AcceptsVersion + ".", file);

            return currVersion;
        }

        /// <summary>
        /// Gets an <see cref="Upgrader"/> for the specified Common File.
        /// </summary>
        /// <param name="file">The Common File.</param>
        /// <returns>
        /// The <see cref="Upgrader"/>.
        /// </returns>
        public Upgrader GetUpgrader(AbsoluteFilePath file)
        {
            var noOpUpgrader = new NoOpUpgrader(file);

            var fileExtension = file.File.Extension;
            var version = GetVersion(file);
            // Null covers missing files, unknown extensions and unreadable versions, and all of
            // them get the no-op upgrader.
            if (version == null) return noOpUpgrader;
            // A non-null version means TryGetVersionChain found this extension, so the indexer
            // lookup succeeds.
            var versionChain = upgraderChainsByType[fileExtension];
            if (!versionChain.AcceptsVersion.Contains(version)) return noOpUpgrader;

            // Takes every step whose range overlaps the span from the file's version up to Max;
            // ToList creates those upgraders once.
            var relevantUpgradersChain = versionChain.GetChain(new VersionRange(version, VersionChoice.Max), file).ToList();
            if (relevantUpgradersChain.Count == 0)
            {
                return noOpUpgrader;
            }

            if (relevantUpgradersChain.Count == 1)
            {
                return relevantUpgradersChain.First();
            }

            // Several steps are wrapped so that they run as one upgrader for the file.
            return new CompositeUpgrader(relevantUpgradersChain, file);
        }

        internal bool GetHasRegisterdUpgrader(AbsoluteFilePath file)
        {
            UpgraderChain upgraderChain;
            return TryGetVersionChain(file, out upgraderChain);
        }

        internal void RegisterUpgrader(Func<AbsoluteFilePath, Upgrader> createUpgrader)
        {
            if (createUpgrader == null) throw new ArgumentNullException("createUpgrader");

            // The factory is called with a placeholder path only to read the upgrader's meta
            // information.
            var filePath = AbsoluteFilePath.FromString(@"c:\non-accessed-filename.txt");
            var upgrader = createUpgrader(filePath);
            if (upgrader == null) throw new ArgumentException(string.Format("Executing the {0} returns null", "createUpgrader"), "createUpgrader");
            var metaInfo = upgrader.MetaInfo;
            if (metaInfo == null) throw new ArgumentException("MetaInfo retrieved from the upgrade object is null", "metaInfo");
            if (!metaInfo.IsMetaInformationValid()) throw new ArgumentException("MetaInfo contains invalid data", "metaInfo");

            var extension = metaInfo.FileExtension;
            UpgraderChain chain;
            // Upgraders are grouped by extension; the first one for an extension creates its
            // chain, and UpgraderChain.Add enforces the shared extension and non-overlapping
            // ranges.
            if (upgraderChainsByType.TryGetValue(extension, out chain))
            {
                chain.Add(metaInfo, createUpgrader);
            }
            else
            {
                chain = new UpgraderChain();
                chain.Add(metaInfo, createUpgrader);
                upgraderChainsByType.Add(extension, chain);
            }
        }

        /// <summary>
        /// Throws from the first chain that has a gap between consecutive steps.
        /// </summary>
        internal void EnsureCorrectUpgradeChains()
        {
            foreach (var x in upgraderChainsByType)
            {
                x.Value.CheckChainValidity();
            }
        }

        private Version GetVersion(AbsoluteFilePath file)
        {
            UpgraderChain versionChain;
            return GetVersion(file, out versionChain);
        }

        private bool TryGetVersionChain(AbsoluteFilePath file, out UpgraderChain upgraderChain)
        {
            upgraderChain = null;
            var fileExtension = file.File.Extension;
            if (fileExtension == FileExtension.NoExtension)
            {
                return false;
            }

            // Unlike Upgrader.Upgrade, which asks its io field, this checks the real file system
            // directly.
            if (!System.IO.File.Exists(file.Value))
            {
                return false;
            }

            return upgraderChainsByType.TryGetValue(fileExtension, out upgraderChain);
        }

        private Version GetVersion(AbsoluteFilePath file, out UpgraderChain upgraderChain)
        {
            if (!TryGetVersionChain(file, out upgraderChain))
            {
                return null;
            }

            return upgraderChain.GetVersion(file);
        }
    }
}
