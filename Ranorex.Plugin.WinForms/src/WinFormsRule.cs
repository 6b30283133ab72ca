/*
 * Replaces a native win32 element with a Windows Forms element when the window looks like a .NET
 * Framework WinForms control. Execute applies its filters in order. The source must be expressible
 * as a win32 element, must not already have the WinForms.Core flavor, must not belong to a process
 * marked or detected as .NET Core, and must have a WindowsForms class name or a WinForms parent. A
 * failure during creation is logged and leaves the element unchanged. Limitations from creation go
 * to the new element, or to the source element when none was created.
 */
using System;

using Ranorex.Core;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs;
using NLog;

namespace Ranorex.Plugin
{
    public class WinFormsRule : LineageGlueRule
    {
        public WinFormsRule() : base("winforms", "Replaces native window elements with .NET Windows Forms elements.",
            "win32", WinFormsFlavor.name, Action.Replace)
        {
        }

        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        public override void Execute(GlueRuleExecutionState state)
        {
            // This call comes before any early return, so it happens on every path through
            // Execute.
            state.SkipRule(Name);

            var win32 = IWin32FlavorElementEquivalentExtensions.AsEquivalentWin32FlavorElement(state.SourceFlavorElement);
            if (win32 == null)
            {
                return;
            }

            if (state.SourceFlavorElement.FlavorName == WinFormsCoreConstants.FlavorName)
            {
                return;
            }

            var pid0 = win32.ProcessId;
            // .NET Core / .NET 5+ processes are left to the WinForms.Core flavor.
            if (WinFormsCoreProcessMarker.IsConfirmedCoreClr(pid0) || WinFormsCoreProcessMarker.IsLikelyCoreClrProcess(pid0))
            {
                return;
            }

            var isWinFormsClass = LooksLikeWinFormsClassName(win32);

            // Only handle windows with a Windows Forms class name or whose parent
            // already is a Windows Forms element.
            if (!isWinFormsClass && !IsParentWinFormsElement(state))
            {
                return;
            }

            System.Collections.Generic.IList<TechnologyLimitation> limitations;

            WinFormsBaseFlavorElement cwfe;
            try
            {
                // This can return null without throwing. Because limitations is an out parameter,
                // it is still assigned in that case, and its entries are then attached to the
                // source element below.
                cwfe = WinFormsFlavorElement.FromWin32Element(win32, out limitations);
            }
            catch (Exception ex)
            {
                logger.Error(() => $"WinFormsRule: FromWin32Element EXCEPTION: {ex}");
                return;
            }

            Element element;
            if (cwfe != null)
            {
                state.AddElement(cwfe, out element);
            }
            else
            {
                element = (Element)state.SourceElement;
            }

            foreach (var c2 in limitations)
            {
                element.Limitations.Add(c2);
            }

            // Only emit the "PotentiallyWinForms" limitation if no Windows Forms element was created.
            if (isWinFormsClass && cwfe == null)
            {
                // The PotentiallyWinForms limitation is not added for processes that
                // RanorexEnvironment recognizes by name as its own tool processes.
                var procName = win32.ProcessName;
                if (!RanorexEnvironment.IsToolProcessName(procName))
                {
                    var apm = TechnologyLimitation.Build("PotentiallyWinForms", WinFormsFlavor.displayName,
                        CoreResourcesLimitationWarnings.WinFormsLimitation)
                        .ProcessInfo(procName, win32.ProcessId)
                        .Help(HelpKeywords.LimitationWinForms)
                        .Create();
                    element.Limitations.Add(apm);
                }
            }
        }

        private const string WINFORMS_CLASSNAME = "windowsforms";

        private static bool LooksLikeWinFormsClassName(Win32FlavorElement candidate)
        {
            // The match is a case-insensitive prefix check, so a class such as
            // WindowsForms10.Window passes, while Button does not.
            return candidate.ClassName.StartsWith(WINFORMS_CLASSNAME, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsParentWinFormsElement(GlueRuleExecutionState state)
        {
            var parent = state.SourceElement.Parent;
            return parent != null && parent.FlavorName == WinFormsFlavor.name;
        }
    }
}
