/*
 * Holds the upgraders registered for one file extension, keyed by their meta information and
 * sorted by upgrade range with VersionRangeProductOrderComparer. The first entry therefore starts
 * the accepted range and the last one ends it and gives the result version. Add rejects invalid
 * meta information, a factory that returns null, a different extension, or a range that overlaps
 * one already added. CheckChainValidity then requires each step's result version to fall into the
 * next step's range, and GetChain creates upgraders for the steps that a given range touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Libs.Collections;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Wraps a list of <see cref="Upgrader"/>s and defines the valid range of those upgraders.
    /// </summary>
    internal sealed class UpgraderChain
    {
        /// <summary>
        /// Keys compare only by UpgradeRange, so two meta infos with equal ranges count as the same
        /// key and SortedList.Add throws for the second.
        /// </summary>
        private readonly SortedList<IUpgraderMetaInfo, Func<AbsoluteFilePath, Upgrader>> chain = new SortedList<IUpgraderMetaInfo, Func<AbsoluteFilePath, Upgrader>>(KeyComparer.Create<IUpgraderMetaInfo, VersionRange>(x => x.UpgradeRange, new VersionRangeProductOrderComparer()));

        /// <summary>
        /// Gets the range of versions that can be handled by the chain.
        /// </summary>
        public VersionRange AcceptsVersion
        {
            get
            {
                // An empty chain accepts everything, from VersionChoice.Min to VersionChoice.Max.
                return new VersionRange(LowestAcceptedVersion, HighestAcceptedVersion);
            }
        }

        /// <summary>
        /// Gets the the version that result by upgrading with this version chain.
        /// </summary>
        public Opt<Version> ResultVersion
        {
            get
            {
                if (chain.Count == 0)
                {
                    // With no upgraders there is no result version, so the empty Opt is returned.
                    return Opt<Version>.ClassUnit;
                }
                else
                {
                    var lastUpgrader = chain.Last().Key;
                    // The result of the last step is the version a fully upgraded file ends with.
                    return Opt.From(lastUpgrader.ResultVersion);
                }
            }
        }

        /// <summary>
        /// Gets the lowest version that can be handled.
        /// </summary>
        private VersionChoice LowestAcceptedVersion
        {
            get
            {
                if (chain.Count == 0)
                {
                    return VersionChoice.Min;
                }
                else
                {
                    var firstUpgrader = chain.First().Key;
                    return firstUpgrader.UpgradeRange.From;
                }
            }
        }

        /// <summary>
        /// Gets the highest version that can be handled.
        /// </summary>
        private VersionChoice HighestAcceptedVersion
        {
            get
            {
                if (chain.Count == 0)
                {
                    return VersionChoice.Max;
                }
                else
                {
                    var lastUpgrader = chain.Last().Key;
                    return lastUpgrader.UpgradeRange.To;
                }
            }
        }

        /// <summary>
        /// Adds the given upgrader to the chain.
        /// </summary>
        /// <param name="metaInfo">The meta info.</param>
        /// <param name="factory">The upgrader factory.</param>
        public void Add(IUpgraderMetaInfo metaInfo, Func<AbsoluteFilePath, Upgrader> factory)
        {
            if (metaInfo == null) throw new ArgumentNullException("metaInfo");
            if (factory == null) throw new ArgumentNullException("factory");

            if (!metaInfo.IsMetaInformationValid()) throw new ArgumentException("Meta information is not valid", "metaInfo");
            if (!IsCreatorValid(factory)) throw new ArgumentException("factory fails to create valid upgrader", "factory");
            if (chain.Count != 0)
            {
                var addedMetaInfoExtension = chain.First().Key.FileExtension;
                if (addedMetaInfoExtension != metaInfo.FileExtension) throw new ArgumentException(string.Format("Cannot add upgrader of type '{0}' to chain type of '{1}'.", metaInfo.FileExtension, addedMetaInfoExtension), "metaInfo");
                // The full Min to Max range matches every entry, so this scans all registered
                // ranges for one that overlaps the new range.
                var overlappingRange = GetInfoChain(new VersionRange(VersionChoice.Min, VersionChoice.Max)).FirstOrDefault(x => x.UpgradeRange.IsOverlapping(metaInfo.UpgradeRange));
                if (overlappingRange != null) throw new ArgumentException(string.Format("Cannot add upgrader accepting {0} because an overlapping segment {1} exists.", metaInfo.UpgradeRange, overlappingRange.UpgradeRange));
            }

            chain.Add(metaInfo, factory);
        }

        /// <summary>
        /// Pairs are formed from neighbours in sorted order; for example, entries A, B, C give (A,
        /// B) and (B, C).
        /// </summary>
        public void CheckChainValidity()
        {
            // True when every pair is gapless; a chain of zero or one
            // upgrader always passes.
            var allConsecutiveVersionRangesGapless = chain.Select(x => x.Key).Zip(chain.Select(x => x.Key).Skip(1), Tuple.Create).All(IsGapless);
            if (!allConsecutiveVersionRangesGapless) throw new Exception("Registered upgrader's meta-information is not strictly increasing or overlapping");
        }

        private static bool IsCreatorValid(Func<AbsoluteFilePath, Upgrader> createUpgrader)
        {
            // The factory is invoked only to see that it returns an upgrader; the Upgrader base
            // constructor only checks and stores the path.
            var filePath = AbsoluteFilePath.FromString(@"c:\non-accessed-filename.txt");
            return createUpgrader(filePath) != null;
        }

        private static bool IsGapless(Tuple<IUpgraderMetaInfo, IUpgraderMetaInfo> items)
        {
            // Gapless means the earlier step's result version lies inside the next step's upgrade
            // range, so its output can be handed on.
            return items.Item2.UpgradeRange.Contains(items.Item1.ResultVersion);
        }

        public Version GetVersion(AbsoluteFilePath file)
        {
            // Each factory builds a fresh upgrader for the file; the first one in sorted order
            // that can read a version decides, and null is returned if none can.
            foreach (var x in chain.Values)
            {
                var upgrader = x(file);
                var version = upgrader.GetVersion();
                if (version != null) return version;
            }

            return null;
        }

        public IEnumerable<Upgrader> GetChain(VersionRange range, AbsoluteFilePath file)
        {
            // This is lazy: upgraders are created only as the sequence is enumerated, again on
            // each enumeration, and only for steps whose range overlaps the requested one.
            return chain.Where(x => range.IsOverlapping(x.Key.UpgradeRange)).Select(x => x.Value(file));
        }

        public IEnumerable<IUpgraderMetaInfo> GetInfoChain(VersionRange range)
        {
            // Uses the same filter as GetChain but returns the meta information without creating
            // upgraders.
            return chain.Where(x => range.IsOverlapping(x.Key.UpgradeRange)).Select(x => x.Key);
        }
    }
}
