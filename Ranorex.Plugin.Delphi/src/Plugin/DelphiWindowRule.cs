using System;
using System.Collections.Generic;
using NLog;
using Ranorex.Core;
using Ranorex.DelphiInjector;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Replaces the top-level native windows of Delphi VCL applications with Delphi root elements.
    /// The automation object runs inside the application (<see cref="DelphiAutomation"/>) and is
    /// reached over the remoting channel of its process.
    /// </summary>
    public class DelphiWindowRule : LineageGlueRule
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        internal const string RuleName = "delphi_window";
        internal const string ChannelNamePrefix = "Ranorex_Delphi_";

        public DelphiWindowRule()
            : base(RuleName, "Replaces native windows of Delphi applications with Delphi elements.",
                   "win32", DelphiFlavor.Instance.Name, Action.Replace,
                   new[] { "win32_child_windows" }, new[] { "msaa_window" })
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            if (!DelphiConfiguration.PluginEnabled)
                return;

            var win32 = state.SourceFlavorElement as Win32FlavorElement;
            if (win32 == null || !IsVclWindowClass(win32.ClassName))
                return;

            var proxy = GetAutomation(win32.ProcessId);
            if (proxy == null)
                return;

            var injectInfo = new DelphiInjectInfo { FeatureFlags = DelphiConfig.GetFeatureFlags() };
            var root = proxy.GetRoot(win32.Handle, injectInfo, IntPtr.Zero);
            if (root.HasError)
            {
                logger.Debug("Delphi root of window 0x" + win32.Handle.ToString("X") + " not available: " + root.ErrorMessage);
                return;
            }
            state.AddElement(DelphiRootFlavorElement.CreateRootElement(win32.Handle, root.Value, proxy));
        }

        /// <summary>
        /// VCL window classes are named after the Delphi class, which starts with "T" by convention.
        /// </summary>
        internal static bool IsVclWindowClass(string className)
        {
            return className != null && className.Length > 1 && className[0] == 'T' && char.IsUpper(className[1]);
        }

        /// <summary>
        /// The automation object of the process, or null when none is registered there.
        /// </summary>
        internal static IDelphiAutomation GetAutomation(int processId)
        {
            try
            {
                var proxy = IpcRemotingService.GetClientInterface<IDelphiAutomation>(ChannelNamePrefix + processId, typeof(DelphiAutomation).Name);
                return IpcRemotingService.IsProxyAlive(proxy) ? proxy : null;
            }
            catch (Exception ex)
            {
                logger.Debug("No Delphi automation in process " + processId + ": " + ex.Message);
                return null;
            }
        }
    }
}
