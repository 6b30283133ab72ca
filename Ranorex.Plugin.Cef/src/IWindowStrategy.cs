using System;
using Ranorex.Core;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
    /// <summary>
    /// The flavor-specific choices of a CEF window rule: which elements hold embedded Chromium
    /// views, how a view is identified, and which window the debugger client is started for.
    /// </summary>
    internal interface IWindowStrategy {
        ReplaceSourceFlavor Flavor { get; }

        string Url(GlueRuleExecutionState state);

        Guid Id(GlueRuleExecutionState state);

        bool IsMatchingElement(GlueRuleExecutionState state);

        void PreExecution(GlueRuleExecutionState state, ICefDom proxy);

        void PostExecution(GlueRuleExecutionState state);

        IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement);
    }
}
