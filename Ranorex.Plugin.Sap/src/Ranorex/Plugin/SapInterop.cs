/*
 * Finds the SAP GUI scripting engine through the running object table and caches it in a static
 * field so later calls can reuse it. GetSapApplication first asks ValidateSapApp whether the
 * cached engine still answers. Only when it doesn't does it scan the ROT entries named "SAPGUI"
 * and call GetScriptingEngine on each until one yields a GuiApplication. Each failure sets the out
 * status before its exception is thrown.
 */
using System;
using System.Runtime.InteropServices;

using Interop.SAPFEWSELib;

using NLog;
using Ranorex;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Provides access to sap com objects.
    /// </summary>
    internal class SapInterop
    {
        /// <summary>
        /// Shared by every caller of GetSapApplication; ValidateSapApp resets it to null once the
        /// COM object stops answering.
        /// </summary>
        private static GuiApplication _sapApp = null;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static GuiApplication GetSapApplication(out SapInteropStatus status)
        {
            status = SapInteropStatus.NotFound;
            if (!ValidateSapApp())
            {
                // Each ROT entry is released right after its GetScriptingEngine call, whether or
                // not it produced an engine; the loop stops at the first entry that does.
                foreach (var obj in RunningObjectTable.GetObjects("SAPGUI"))
                {
                    _sapApp = GetGuiApplication(obj);
                    Marshal.ReleaseComObject(obj);
                    if (_sapApp != null)
                    {
                        break;
                    }
                }
                if (_sapApp == null) //when not able to get handle for sap gui instance
                {
                    // No entry produced an engine, so the privilege check decides which status and
                    // message the caller gets.
                    if (Core.SapBridgeManager.HasElevatedPrivilegesRequired())
                    {
                        status = SapInteropStatus.ElevationPrivilegesRequired;
                        throw new RanorexException("Elevaton Priveleges required");
                    }
                    else
                    {
                        //Scripting should be enabled in SAP GUI logon pad options.
                        status = SapInteropStatus.ScriptingDisabled;
                        throw new RanorexException("Access to SAP script engine denied.");
                    }
                }
            }

            if (_sapApp == null)
            {
                throw new RanorexException("SAP GUI is not running.");

            }
            status = SapInteropStatus.OK;
            return _sapApp;
        }

        private static GuiApplication GetGuiApplication(object sapGui)
        {
            try
            {
                // Late-bound call through reflection; the `as` cast yields null when the returned
                // object isn't a GuiApplication.
                return sapGui.GetType().InvokeMember("GetScriptingEngine", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, sapGui, null) as GuiApplication;
            }
            catch  // In case GetScriptingEngine is disabled
            {
                return null;
            }
        }

        private static bool ValidateSapApp()
        {
            if (_sapApp == null)
            {
                return false;
            }
            try
            {
                // Reading Name works only as a liveness probe: a disconnected COM object throws
                // here, which clears the cache so the ROT is scanned again.
                var name = _sapApp.Name;
            }
            catch (Exception ex)
            {
                logger.Warn("ValidateSapApp failed: " + ex);
                _sapApp = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The status is reported through GetSapApplication's out parameter; OK is set only on the
        /// successful return path.
        /// </summary>
        internal enum SapInteropStatus
        {
            OK,
            NotFound,
            ScriptingDisabled,
            ElevationPrivilegesRequired
        }
    }
}
