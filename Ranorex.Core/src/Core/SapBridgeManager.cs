using System.Collections.Generic;
using System.Diagnostics;
using NLog;

namespace Ranorex.Core
{
    /// <summary>
    /// Provides functionality for establishing elevated SAP sessions
    /// </summary>
    public static class SapBridgeManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Current Sap Objects
        /// </summary>
        public static List<object> SapObjects { get; private set; } = new List<object>();

        /// <summary>
        /// Method which is called to get SAP Getscriptingengine via the helper
        /// </summary>
        public static void Initialize()
        {
            if (SapObjects.Count == 0)
            {
                string sapError;
                string exeError;

                Process sapProcess = RotBridgeLauncher.FindSAP();

                if (sapProcess == null)
                {
                    return;
                }

                bool sapElevated;
                if (!ElevationHelper.IsProcessElevated(sapProcess, out sapElevated, out sapError))
                {
                    logger.Error(() => "SAP elevation check failed: " + sapError);
                }

                bool selfElevated;
                if (!ElevationHelper.IsProcessElevated(Process.GetCurrentProcess(), out selfElevated, out exeError))
                {
                    logger.Error(() => "Exe elevation check failed: " + exeError);
                }

                if (sapElevated && selfElevated)
                {
                    return;
                }

                logger.Info(() => "Initializing ROTBridge Helper");
                RotBridgeLauncher.StartROTBridgeHelper(sapElevated);
                SapObjects = SapRotClient.GetSAPObjectsViaBridge();
            }
        }

        /// <summary>
        /// Checks if application needs to be run with administrator privileges
        /// </summary>
        /// <returns></returns>
        public static bool HasElevatedPrivilegesRequired()
        {
            logger.Info(() => "Checking application privileges");

            return RotBridgeLauncher.HasElevatedPrivilegesRequired();
        }

        /// <summary>
        /// Removes current Sap Objects
        /// </summary>
        public static void Clear()
        {
            logger.Info(() => "Removing existing Sap Objects");
            SapObjects.Clear();
        }
    }
}
