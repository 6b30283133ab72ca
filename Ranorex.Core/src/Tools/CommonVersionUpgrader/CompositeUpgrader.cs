/*
 * Runs a chain of at least two upgraders that share one file extension as a single upgrader and
 * merges their results. The constructor rejects a null list, a list with fewer than two entries,
 * and any neighbouring pair whose extensions differ. Its meta info joins the chain: the extension
 * and the lower end of the range come from the first element, and the upper end and the result
 * version come from the last. Upgrading calls each element in list order, and the reported version
 * is the first element's.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Tools.CommonVersionUpgrader.Parser;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Aggregator class to apply multiple Upgrader to one file.
    /// </summary>
    internal sealed class CompositeUpgrader : Upgrader
    {
        private readonly IList<Upgrader> upgraderChain;
        public CompositeUpgrader(IList<Upgrader> upgraderChainToWrap, AbsoluteFilePath file) : base(file)
        {
            upgraderChainToWrap.CheckNotNull("upgraderChainToWrap");
            // A one-element chain ends up here and throws ArgumentOutOfRangeException, not
            // ArgumentException.
            if (upgraderChainToWrap.Count < 2)
            {
                throw new ArgumentOutOfRangeException("Must contain at least two elements, otherwise you don't need a CompositeUpgrader", "upgraderChainToWrap");
            }

            // Only neighbouring pairs are compared, which is enough because equality carries along
            // the chain; for extensions A, A, B the loop throws at i = 1 and names indices 1 and
            // 2.
            for (int i = 0; i < upgraderChainToWrap.Count-1; i++)
            {
                if (upgraderChainToWrap[i].MetaInfo.FileExtension != upgraderChainToWrap[i+1].MetaInfo.FileExtension)
                {
                    throw new ArgumentException("The MetaInfo.FileExtension of this type is not the same for every element in the chain. We have " 
                    + string.Format("{0} at index {1}, ", upgraderChainToWrap[i].MetaInfo.FileExtension, i) 
                    + string.Format("{0} at index {1}.", upgraderChainToWrap[i+1].MetaInfo.FileExtension, i+1), 
                    "upgraderChainToWrap");
                }
            }


            // The caller's list is kept by reference and not copied.
            upgraderChain = upgraderChainToWrap;
        }

        internal IList<Upgrader> HackUnitTestOnlyGetUpgraderChain { get { return upgraderChain; } }

        protected override IUpgraderMetaInfo MetaInfoImpl
        {
            get
            {
                // For example, a first element covering 5.0 to 5.4 and a last covering 5.4 to 6.0
                // give a combined range of 5.0 to 6.0; the middle elements are not read.
                var firstMetaInfo = upgraderChain.First().MetaInfo;
                var lastMetaInfo = upgraderChain.Last().MetaInfo;
                return new UpgraderMetaInfo
                {
                    FileExtension = firstMetaInfo.FileExtension,
                    UpgradeRange = new VersionRange(firstMetaInfo.UpgradeRange.From, lastMetaInfo.UpgradeRange.To),
                    ResultVersion = lastMetaInfo.ResultVersion
                };
            }
        }

        /// <summary>
        /// Upgrade the file along the <see cref="Upgrader"/> chain.
        /// </summary>
        /// <returns>The merged result of all upgraders in the chain.</returns>
        protected override UpgraderResult DoUpgrade()
        {
            // Every element's Upgrade is called even when an earlier one reported errors, and each
            // result is folded into the running one.
            var result = upgraderChain.First().Upgrade();
            for (int i = 1; i < upgraderChain.Count; i++)
            {
                var newResult = upgraderChain[i].Upgrade();
                result = UpgraderResult.Merge(result, newResult);
            }
            return result;
        }

        protected override Version GetVersionImpl()
        {
            // This matches the From end of the combined range, which also comes from the first
            // element.
            return upgraderChain.First().GetVersion();
        }
    }
}
