using System;

namespace Ranorex.Tools.Version6Upgrader
{
    /// <summary>
    /// Node names shared by all upgraded file types.
    /// </summary>
    struct CommonNodeNames
    {
        public const string Name = "name";
        public const string Variables = "variables";
        public const string Children = "children";
        public const string Repository = "repository";
        public const string RecordTable = "recordtable";

        /// <summary>
        /// A variable data holder node.
        /// </summary>
        public const string Var = "var";
    }

    struct CommonAttributeNames
    {
        public const string Name = "name";

        /// <summary>
        /// The Ranorex version (as dotted string) (use RxVersion instead).
        /// </summary>
        public const string RxVersionLegX = "version";

        /// <summary>
        /// The Ranorex version as byte array.
        /// </summary>
        public const string RxVersion = "rxversion";
        /// <summary>
        /// Attribute names shared by all upgraded file types.
        /// </summary>
        public const string Id = "id";
        public const string Guid = "guid";
        /// <summary>
        /// Same value as the relativepath attribute read from a recording's repository node.
        /// </summary>
        public const string RepositoryRelativepath = "relativepath";
    }
}
