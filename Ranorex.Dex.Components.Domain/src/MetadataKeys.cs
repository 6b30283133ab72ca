/*
 * Holds the string keys of the agent's metadata dictionary. Agent.Info writes the current-job,
 * issuer and active-job entries under the first three.
 */
namespace Ranorex.Dex.Components.Domain {
    public static class MetadataKeys {
        public static readonly string CurrentJobKey = "CurrentJob";
        public static readonly string CurrentJobIssuerKey = "CurrentJobIssuer";
        /// <summary>
        /// The value is the count of queued jobs plus the running one, stored as a string.
        /// </summary>
        public static readonly string ActiveJobsKey = "ActiveJobs";
        public static readonly string VersionKey = "Version";
        public static readonly string HostAddressKey = "HostAddress";
        public static readonly string HostnameKey = "Hostname";
        public static readonly string Is64BitOSKey = "Is64BitOS";
        public static readonly string InstalledRanorexVersionsKey = "InstalledRanorexVersions";
        public static readonly string StorageUsedKey = "StorageUsed";
        public static readonly string UserKey = "User";
        public static readonly string TagsKey = "Tags";
        public static readonly string ErrorKey = "Error";
    }
}
