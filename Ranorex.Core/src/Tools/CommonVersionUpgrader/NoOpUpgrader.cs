using System;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// This upgrader does not upgrade anything. It is just is a placeholder to avoid <see langword="null"/> values.
    /// </summary>
    internal sealed class NoOpUpgrader : Upgrader
    {
        public NoOpUpgrader(AbsoluteFilePath file) : base(file)
        {
        }

        /// <summary>
        /// Throws instead of returning a dummy value, so callers that use MetaInfo must not be
        /// given a NoOpUpgrader.
        /// </summary>
        protected override IUpgraderMetaInfo MetaInfoImpl
        {
            get
            {
                // we don't want to support this, because there is no way to implement it correctly
                // totally next to all code would have to check for this and change it's behaviour then
                throw new InvalidOperationException("There is no MetaInfo for a NoOpUpgrader");
            }
        }

        protected override Version GetVersionImpl()
        {
            // Just a NoOp, so no Version
            return null;
        }

        protected override UpgraderResult DoUpgrade()
        {
            // NoOp Upgrader does nothing, so we will not have any file changes, nor messages, errors, etc.
            return UpgraderResult.CreateEmptyResult();
        }
    }
}
