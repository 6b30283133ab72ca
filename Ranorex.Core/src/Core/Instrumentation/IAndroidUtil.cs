using System.Linq;
using System.Windows.Forms;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Resolver;
using Ranorex.Core.Testing;
using Ranorex.Core.Controls;
using Ranorex.Core.Repository;

using Ranorex.Core.Data;
using Ranorex.Core.Remoting;
using Ranorex.Libs.IO;
using Ranorex.Core.Utils;
using Ranorex.Core.Instrumentation;
using Ranorex.Contracts;

namespace Ranorex.Core.Instrumentation
{
    /// <summary>
    /// Contains android utilily functions.
    /// </summary>
    internal interface IAndroidUtil
    {
        /// <summary>
        /// Gets the RxBrowser path.
        /// </summary>
        string RxBrowserPath { get; }
        
        /// <summary>
        /// Gets the RxService path.
        /// </summary>
        string RxServicePath { get; }

        /// <summary>
        /// Checks prequesites for Android setup.
        /// Checks for adb and java versions.
        /// Will throw SetupSystemException in case of failures.
        /// </summary>
        void CheckPrequesites();

        /// <summary>
        /// The Ranorex Service is installed on a device connecte via Usb.
        /// </summary>
        /// <param name="metadata">The 'Ranorex.Setup.Json' metadata.</param>
        void InstallServiceUsb(string metadata);

        /// <summary>
        /// The Ranorex Service is uninstalled from a device connected via Usb.
        /// </summary>
        /// <param name="metadata">The 'Ranorex.Setup.Json' metadata.</param>
        void UninstallService(string metadata);
    }
}
