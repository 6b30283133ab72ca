using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Provides access to Ranorex Remote Agent information as well as
    /// connection parameters necessary to connect to the Remote Agent.
    /// </summary>
    public class AppInformation
    {
        /// <summary>
        /// Key used for the app name in Ranorex.Core.Remoting.AppInformation metadata 
        /// </summary>
        internal static readonly string AppNameKey = "AppName";
        /// <summary>
        /// Key used for the app port version in Ranorex.Core.Remoting.AppInformation metadata 
        /// </summary>
        internal static readonly string AppPortKey = "AppPort";
        /// <summary>
        /// Key used for the package name in Ranorex.Core.Remoting.AppInformation metadata 
        /// </summary>
        internal static readonly string PacketNameKey = "PacketName";
        /// <summary>
        /// Key used for the Ranorex version in Ranorex.Core.Remoting.AppInformation metadata 
        /// </summary>
        internal static readonly string RxVersionKey = "RxVersion";
        /// <summary>
        /// Key used for the version code in Ranorex.Core.Remoting.AppInformation metadata 
        /// </summary>
        internal static readonly string VersionCodeKey = "VersionCode";
        /// <summary>
        /// Key used for the version name in Ranorex.Core.Remoting.AppInformation metadata 
        /// </summary>
        internal static readonly string VersionNameKey = "VersionName";

        /// <summary>
        /// Initializes a new instance of the Ranorex.Core.Remoting.AppInformation class.
        /// </summary>
        /// <param name="platformName">Platform name.</param>
        /// <param name="displayName">Display name descripbing the target of the connection.</param>
        /// <param name="connectionPort">Port used to connect to this instance of Remote Agent.</param>
        /// <param name="rxVersion">Version of Ranorex in the format r[branch]-[major].[minor].[build], f.e. r5.1-13.0.0 .</param>
        /// <param name="visible">Whether or not this Remote Agent shall be visible in the Remote Browser.</param>
        /// <param name="appVersionCode">Version code of the application used together with Ranorex Remote Agent.</param>
        /// <param name="appVersionName">Version name of the application used together with Ranorex Remote Agent.</param>
        public AppInformation(string platformName, string displayName, int connectionPort, string rxVersion, bool visible = true, string appVersionCode = "", string appVersionName = "")
        {
            this.PlatformName = platformName;
            this.DisplayName = displayName;
            this.ConnectionPort = connectionPort;
            this.MetaData = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            this.RxVersion = rxVersion;
            this.BaseConnectionPort = 0;
            this.Visible = visible;
            this.AppVersionCode = appVersionCode;
            this.AppVersionName = appVersionName;
        }

        /// <summary>
        /// Platform name.
        /// </summary>
        public string PlatformName { get; set; }

        /// <summary>
        /// Display name descripbing the target of the connection
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Port used to connect to this instance of Remote Agent
        /// </summary>
        public int ConnectionPort { get; set; }

        /// <summary>
        /// The given port plus any other offset.
        /// </summary>
        public int BaseConnectionPort { get; set; }

        /// <summary>
        /// Metadata for the Remote Agent.
        /// </summary>
        public Dictionary<string, string> MetaData { get; set; }

        /// <summary>
        /// Version of Ranorex in the format "r[branch]-[major].[minor].[build]", f.e. r5.1-13.0.0 .
        /// </summary>
        public string RxVersion { get; set; }

        /// <summary>
        /// Whether or not this Remote Agent shall be visible in the Remote Browser.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Version code of the application used together with the Ranorex Remote Agent.
        /// </summary>
        public string AppVersionCode { get; set; }

        /// <summary>
        /// Version name of the application used together with the Ranorex Remote Agent.
        /// </summary>
        public string AppVersionName { get; set; }
    }
}
