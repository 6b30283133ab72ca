/*
 * Holds string defaults for repository attributes; the timeouts carry an "ms" suffix.
 */
namespace Ranorex.Tools.Version6Upgrader
{
    /// <summary>
    /// Default values of repository attributes.
    /// </summary>
    internal struct RepoAttributeDefaults
    {
        public const string SearchTimeout = "30000ms";
        public const string RootFolderSearchTimeout = "0ms";
        public const string CapabilityName = "unknown";
        public const string ImageName = "Screenshot";
        /// <summary>
        /// static readonly rather than const, because true.ToString() is not a constant expression;
        /// the value is "True".
        /// </summary>
        public static readonly string UseCache = true.ToString();
    }
}
