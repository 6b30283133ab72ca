namespace Ranorex.Core
{
    public static class RotBridgeLauncher
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts the ROT Bridge in the correct user mode.
        /// If SAP is elevated and our Ranorex executable is not, 
        /// we need to start the ROT Bridge in elevated mode.
        /// </summary>
        public static void StartROTBridgeHelper(bool sapIsElevated)
        {
            try
            {
                logger.Info(() => "Starting ROT Bridge");

                string exePath = GetROTBridgeHelperPath();

                if (!sapIsElevated)
                {
                    // run it as a regular user
                    System.Diagnostics.Process.Start("explorer.exe", exePath);
                }
                else
                {
                    // run it as an administrator
                    try
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                        {
                            FileName = exePath,
                            UseShellExecute = true,
                            Verb = "runas" // This triggers the UAC prompt for elevation
                        });
                    }
                    catch (System.Exception ex)
                    {
                        // User likely clicked "No" or "Cancel" on the UAC prompt
                        logger.Error(() => "Failed to start helper in elevated mode: " + ex.Message);
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error(() => "Failed to start ROT Bridge Helper: " + ex.Message);
            }
        }
        
        public static bool HasElevatedPrivilegesRequired()
        {
            var sapProc = FindSAP();
            if (sapProc == null) return false;

            if (!ElevationHelper.IsProcessElevated(sapProc, out bool sapElevated, out var sapError))
                logger.Error(() => "SAP elevation check failed: " + sapError);

            if (!ElevationHelper.IsProcessElevated(System.Diagnostics.Process.GetCurrentProcess(), out bool rxElevated, out var exeError))
                logger.Error(() => "Exe elevation check failed: " + exeError);


            // SAP is elevated, but this process is not
            if (sapElevated && !rxElevated)
            {
                return true;
            }

            return false;
        }

        public static System.Diagnostics.Process FindSAP()
        {
            // SAP processes can have different names depending on the version
            string[] names = new[] { "saplogon", "saplgpad", "sapshcut" };
            foreach (var name in names)
            {
                var processes = System.Diagnostics.Process.GetProcessesByName(name);
                if (processes.Length > 0) return processes[0];
            }
            return null;
        }

        private static string GetROTBridgeHelperPath()
        {
            // auto detect the correct executable
            var binfolder = Libs.RanorexEnvironment.GetRanorexBinPath();
            var filepath = System.IO.Path.Combine(binfolder, "Ranorex.ROTBridgeHelper.exe");
            if (!System.IO.File.Exists(filepath))
            {
                throw new RanorexException("The ROTBridgeHelper executable could not be found.");
            }
            return filepath;
        }
    }
}
