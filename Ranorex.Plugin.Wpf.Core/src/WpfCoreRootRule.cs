/*
 * Adds WPF root elements to the tree beneath a Win32 window element whose process exposes a WPF
 * automation interface. Execute checks the feature switch and the candidate, then confirms through
 * TryGetWpfRoot that a root handle can be resolved. The configured tree selection then decides
 * which elements to add and in what order: the native WPF root (AddWpfNative), UIA window elements
 * (AddWpfUia), both, or none. The native path asks the flavor for an automation wrapper, fetches
 * the root handle under a timeout and wraps it in a WpfCoreFlavorElement. The UIA path runs a
 * separate UiaWindowRule on copied state and merges its output back.
 */
using System;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Core;

namespace Ranorex.Plugin
{
    // Rule: Moved and adapted logic from the WpfAdapter and WpFProxies
    // Description:
    // - Creates Wpf root elements if needed.
    internal sealed class WpfCoreRootRule : LineageGlueRule
    {
        private static readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

		private readonly WpfCoreFlavor flavor;
		private readonly UiaWindowRule uiaWindowRule;

		/// <summary>
		/// Shared by all instances and attached in AddWpfUia to UIA elements that report the WPF
		/// framework.
		/// </summary>
		private static readonly TechnologyLimitation.Builder uiaLegacyWarning = TechnologyLimitation.Build("WPF Legacy",
			"WPF", CoreResourcesLimitationWarnings.WPFLegacyLimitation);

		/// <summary>
		/// Create a new instance of the WpfCoreRootRule
		/// </summary>
		public WpfCoreRootRule(WpfCoreFlavor flavor)
            : base("wpf_core_root",
                "Creates WPF root elements if needed.",
                "win32", // Starting flavor
                WpfCoreConstants.FlavorName,
                Action.Replace,
                Array.Empty<string>(),
                new[] { "wpf_root", "uia_window", "msaa_window" })
        {
            this.flavor = flavor;
            // Owned by this rule and used only by AddWpfUia.
            uiaWindowRule = new UiaWindowRule();
        }

        /// <summary>
        /// Execute this rule.
        /// </summary>
        public override void Execute(GlueRuleExecutionState state)
        {
            if (WpfCoreConfiguration.Enabled == false) { return; }
            var candidate = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();

            // The candidate element is a window element with valid handle and process id
            if (WpfCoreFlavor.IsWpfCandidate(candidate) == false
                || !TryGetWpfRoot(candidate))
                {
                    return;
                }

			// The WPF_both modes add the native root before the UIA elements, and the UIA modes
			// add them in reverse order. UIA_release and any unlisted value add nothing.
			switch (WpfCoreConfiguration.WpfApplicationTrees)
			{
				case WpfTreeSelection.WPF_adaptive:
				case WpfTreeSelection.WPF_silent:
					{
						AddWpfNative(state);
						return;
					}
				case WpfTreeSelection.WPF_both:
				case WpfTreeSelection.WPF_both_silent:
					{
						AddWpfNative(state);
						AddWpfUia(state);
						return;
					}
				case WpfTreeSelection.UIA_adaptive:
				case WpfTreeSelection.UIA_silent:
					{
						AddWpfUia(state);
						AddWpfNative(state);
						return;
					}
                case WpfTreeSelection.UIA_release:
                    {
                        return;
                    }
			}
		}

		private static bool TryAddWpfRootToElementEngine(WpfAutomationWrapper proxy, Win32FlavorElement candidate,
			GlueRuleExecutionState state)
		{
			// The tree build configuration is set on the wrapper before its root is wrapped into
			// an element.
			proxy.TreeBuildConfiguration = WpfCoreConfiguration.GetTreeBuildConfiguration();

			// The framework version query blocks on its result and runs only when trace logging is
			// enabled.
			if (log.IsTraceEnabled)
				log.Trace("process '{0}', pid {1} target framework Version: {2}",
					candidate.ProcessName,
					candidate.ProcessId,
					proxy.Wpf.GetFrameworkVersion().Result.UnwrapWpf().ToString());

			// The root lookup is bounded by a timeout and awaited synchronously. An error result
			// returns false, so no element is added.
			Ranorex.Core.Contracts.Res<WpfHandle, WpfError> rootHandleRes = FunctionExecuteWithTimeout.WithTimeout(() => proxy.Wpf.GetRoot(candidate.Handle)).Result;
			if (rootHandleRes.IsErr) return false;
			WpfHandle rootHandle = rootHandleRes.UnwrapWpf();

			// The new element pairs the automation object for the root handle with the Win32
			// candidate and uses the root element strategy.
			WpfCoreFlavorElement wpfElement = new WpfCoreFlavorElement(new WpfObjectAutomation(proxy, rootHandle),
				candidate, null, WpfRootElementStrategy.Instance);
			state.AddElement(wpfElement);

			return true;
		}

		private bool TryGetWpfRoot(Win32FlavorElement candidate)
		{
			using (Performance.ThreadScope(30, "WpfCoreRootRule.CheckWpfRoot"))
			{
				// A zero process id cannot be queried, so no WPF root is assumed.
				if (candidate.ProcessId == 0) return false;

				var automationInterfaceResult = flavor.TryGetAutomationInterface(candidate.Handle,
					candidate.ProcessId,
					candidate.ProcessName);

				// Both an error and an empty success count as no interface.
				if (automationInterfaceResult.IsErr || automationInterfaceResult.Ok.HasValue == false) return false;

				if (FunctionExecuteWithTimeout.WithTimeout(
					() => automationInterfaceResult.Ok.Value.Wpf.GetRoot(candidate.Handle)).Result.IsErr) return false;

				return true;
			}
		}

		/// <summary>
		/// Try to build WPF root element tree inside our tree.
		/// </summary>
		/// <param name="state">current gluerule state</param>
		private bool AddWpfNative(GlueRuleExecutionState state)
		{
			using (Performance.ThreadScope(30, "WpfCoreRootRule.AddWpfNative"))
			{
				Win32FlavorElement candidate = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
				if (candidate.ProcessId == 0) return false;

				Res<WpfAutomationWrapper, TechnologyLimitation> automationInterfaceResult = flavor.TryGetAutomationInterface(candidate.Handle,
					candidate.ProcessId,
					candidate.ProcessName);

				if (automationInterfaceResult.IsErr)
				{
					// The limitation is recorded on the source element only when the error carries
					// a value, and false is returned either way.
					if (automationInterfaceResult.Err.HasValue)
					{
						state.SourceElement.Limitations.Add(automationInterfaceResult.Err.Value);
					}

					return false;
				}

				if (!automationInterfaceResult.Ok.HasValue) return false;

				return TryAddWpfRootToElementEngine(automationInterfaceResult.Ok.Value, candidate, state);
			}
		}

		// Copied and adapted code from former WpfAdapter
		private void AddWpfUia(GlueRuleExecutionState stateInterface)
		{
			// Requires the concrete state type, because the copy and the internal bucket exist
			// only there. Any other implementation throws InvalidCastException.
			GlueRuleExecutionStateImpl state = (GlueRuleExecutionStateImpl)stateInterface;

			using (Performance.ThreadScope(30, "WpfCoreRootRule.AddWpfUia"))
			{
				// The UIA rule writes into a fresh bucket and a fresh recently-inserted list, so
				// its output reaches the real state only through the merge below.
				var uiaState = GlueRuleExecutionStateImpl.Copy(state, GlueRuleCopyOptions.NewBucket | GlueRuleCopyOptions.NewRecentlyInserted);

				uiaWindowRule.Execute(uiaState);
				// The merge runs if the bucket holds two or more entries, or exactly one entry
				// that is not null.
				if (uiaState.Bucket.Count > 1 || (uiaState.Bucket.Count == 1 && uiaState.Bucket[0] != null))
				{
					if (RanorexEnvironment.IsRanorexApplication)
					{
						foreach (var item in uiaState.Bucket.Where(x =>
							new Ranorex.UIAutomation(x).FrameworkId == "WPF"))
						{
							item.Limitations.Add(
								uiaLegacyWarning.MaybeProcessInfo(state.SourceElement).Create());
						}
					}

					// Appends the UIA elements and their recently-inserted records to the caller's
					// state, after any native root already added.
					state.InternalBucket.AddRange(uiaState.InternalBucket);
					foreach (Element e in uiaState.RecentlyInsertedElements)
						state.RecentlyInsertedElements.Add(e);
				}
			}
		}
	}
}
