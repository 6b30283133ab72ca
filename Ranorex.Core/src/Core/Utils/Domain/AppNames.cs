// ReSharper disable InconsistentNaming

namespace Ranorex.Core.Utils.Domain
{
    /// <summary>
    /// A class that holds the names of certain framework applications.
    /// </summary>
    public static class AppNames
    {
        /// <summary>
        /// The name of the RxBrowser executable.
        /// </summary>
        public static readonly string RxBrowser = "ranorex.RxBrowser";

        /// <summary>
        /// The name of the IOS service executable.
        /// </summary>
        public static readonly string IosService = "ranorex.RxServiceApp";

        /// <summary>
        /// The name of the APP developed for the android agent.
        /// </summary>
        public static readonly string AndroidService = "ranorex.android.services";

        /// <summary>
        /// The package name and main activity of the APP developed for the android agent.
        /// </summary>
	    public static readonly string AndroidServiceMainActivity = "com.ranorex.android.services.activity.MainActivity";

        internal static readonly string SpyExe = "Ranorex.Spy.exe";
    }
}
