/*
 * Glue rule that turns matching Win32 windows into SapWindowFlavorElement objects. Execute accepts
 * windows with the SAP frontend class names, or standard dialogs ("#32770") owned by the listed
 * SAP processes. It then gets the SAP GUI application and searches every connection, session and
 * session child for frame windows whose handle matches. A RanorexException from that lookup shows
 * a warning box and attaches a technology limitation to the source element, except for dialogs.
 * The static isFirstPopup flag makes the scaling warning appear at most once for all rule
 * instances.
 */
using Interop.SAPFEWSELib;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Plugin
{
    public class SapWindowRule : LineageGlueRule
    {
        /// <summary>
        /// Texts for the limitations and message boxes; the messages come from the core limitation
        /// resources.
        /// </summary>
        internal static readonly string LIMITATION_TECHNOLOGY = "SAP GUI";
        internal static readonly string LIMITATION_SCRIPTING_NAME = "SapWindow";
        internal static readonly string LIMITATION_SCRIPTING_MESSAGE = CoreResourcesLimitationWarnings.SAPGUILimitation;
        internal static readonly string LIMITATION_SECURITY_NAME = "SapSecurity";
        internal static readonly string LIMITATION_SAP800_SCALING_MESSAGE = CoreResourcesLimitationWarnings.SAP800SystemScaleWarning;
        internal static readonly string LIMITATION_SECURITY_MESSAGE = CoreResourcesLimitationWarnings.SAPLimitation;

        /// <summary>
        /// Static, so once the scaling warning has been shown, no instance of the rule shows it
        /// again.
        /// </summary>
        private static bool isFirstPopup = true;

        public SapWindowRule()
            : base("sap_window", "Creates the default top level SAP window object.", "win32", "sap", LineageGlueRule.Action.Replace, null, new[] { "msaa_window" })
        {

        }

        public override void Execute(GlueRuleExecutionState state)
        {
            var win32Window = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();

            if (win32Window != null)
            {
                string className = win32Window.ClassName;

                // Frontend class names are matched exactly. For dialogs, the process name
                // "sapguiserver" is matched ignoring case and only when it is not null, while the
                // other two names must match exactly.
                if (className == "SAP_FRONTEND_SESSION"
                    || className == "SAP_FRONTEND_EMBEDDED"
                    || (className == "#32770" &&
                        (win32Window.ProcessName == "saplogon" ||
                         win32Window.ProcessName == "saplgpad" ||
                         win32Window.ProcessName?.ToLowerInvariant() == "sapguiserver"))
                    )
                {
                    // Starts as NotFound; the catch block reads whatever status the variable holds
                    // when the exception arrives.
                    SapInterop.SapInteropStatus sapStatus = SapInterop.SapInteropStatus.NotFound;
                    try
                    {
                        var sapApp = SapInterop.GetSapApplication(out sapStatus);

                        // The scaling warning needs major version 8000, the first popup and
                        // display scalings that differ between screens.
                        if (sapApp.MajorVersion == 8000 && isFirstPopup && Ranorex.Core.Utils.DisplaySettings.AreScalingsDifferent())
                        {
                            MessageBox.Show(LIMITATION_SAP800_SCALING_MESSAGE, "SAP Scaling Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            isFirstPopup = false;
                        }

                        // OfType skips collection entries of other types, so non-connection and
                        // non-session entries are ignored.
                        foreach (GuiConnection sapConnection in sapApp.Connections.OfType<GuiConnection>())
                        {
                            foreach (GuiSession sapSession in sapConnection.Sessions.OfType<GuiSession>())
                            {
                                foreach (var child in sapSession.Children)
                                {
                                    // Compares the native handle as a 32-bit integer with the SAP
                                    // window handle. Every matching frame window adds its own
                                    // element, so more than one element can be added.
                                    if (child is Interop.SAPFEWSELib.GuiFrameWindow sapWindow && win32Window.Handle.ToInt32() == sapWindow.Handle)
                                    {
                                        state.AddElement(new SapWindowFlavorElement(sapApp, sapWindow, sapSession, sapConnection, win32Window));
                                    }
                                }
                            }
                        }
                    }
                    catch (RanorexException)
                    {
                        // For "#32770" dialogs the failure is silent: no message box and no
                        // limitation.
                        if (className != "#32770")
                        {
                            // ScriptingDisabled records the scripting limitation and NotFound
                            // records the security limitation, but both show the scripting message
                            // box. Any other status adds nothing.
                            if (sapStatus == SapInterop.SapInteropStatus.ScriptingDisabled)
                            {
                                MessageBox.Show(LIMITATION_SCRIPTING_MESSAGE, "Sap Scripting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                state.SourceElement.Limitations.Add(
                                    TechnologyLimitation.Build(LIMITATION_SCRIPTING_NAME, "SAP GUI", LIMITATION_SCRIPTING_MESSAGE)
                                    .Help(Ranorex.Core.Utils.Help.HelpKeywords.LimitationSAP)
                                    .Create());
                            }
                            else if (sapStatus == SapInterop.SapInteropStatus.NotFound)
                            {
                                MessageBox.Show(LIMITATION_SCRIPTING_MESSAGE, "Sap Scripting", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                state.SourceElement.Limitations.Add(
                                    TechnologyLimitation.Build(LIMITATION_SECURITY_NAME, "SAP GUI", LIMITATION_SECURITY_MESSAGE)
                                    .Help(Ranorex.Core.Utils.Help.HelpKeywords.LimitationSAP)
                                    .Create());
                            }
                        }
                        // Leaves without adding an element; exceptions other than RanorexException
                        // are not caught here and pass to the caller.
                        return;
                    }
                }
            }
        }
    }
}
