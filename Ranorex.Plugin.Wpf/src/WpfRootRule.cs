/*
 * A glue rule that adds a WPF root element in place of the native window of a WPF process, when
 * the configured tree selection is one this plug-in serves. Execute checks, in this order, the
 * selection, the window, the automation connection for its process, and the remote root handle. It
 * returns without adding anything at the first check that fails. For the selections that want both
 * trees, it then runs a UIA window rule on a copy of the state that has its own bucket, and merges
 * that result only if the rule produced something.
 */
using System.Linq;
using System.Threading;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Replaces the native window of a WPF application by the root of its WPF tree, and adds the UIA tree
    /// beside it where the tree selection asks for both.
    /// </summary>
    internal sealed class WpfRootRule : LineageGlueRule
    {
        internal const string RuleName = "wpf_root";

        private readonly WpfFlavor flavor;
        /// <summary>
        /// Used only by AddUia to build the UIA tree beside the WPF root.
        /// </summary>
        private readonly UiaWindowRule uiaWindowRule = new UiaWindowRule();

        public WpfRootRule(WpfFlavor flavor)
            : base(RuleName,
                "Creates WPF root elements for the windows of WPF applications.",
                "win32",
                WpfFlavor.FlavorName,
                Action.Replace,
                new string[0],
                new[] { "uia_window", "msaa_window" })
        {
            this.flavor = flavor;
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            // Read on every execution, so a change to the configuration applies to the next
            // window.
            WpfTreeSelection selection = WpfConfiguration.WpfApplicationTrees;
            if (!IsClassicSelection(selection))
                return;

            Win32FlavorElement candidate = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
            if (!WpfFlavor.IsWpfCandidate(candidate))
                return;

            WpfAutomationWrapper automation = flavor.TryGetAutomation(candidate.ProcessId);
            if (automation == null)
                return;

            // The root is looked up with the calling thread's managed id and the window handle.
            Res<WpfHandle, WpfError> root = automation.Wpf.GetRoot(Thread.CurrentThread.ManagedThreadId, candidate.Handle);
            if (root.IsErr)
                return;

            // The candidate window is passed with the root, and the root uses the shared root
            // strategy.
            state.AddElement(new WpfFlavorElement(new WpfObjectAutomation(automation, root.Unwrap()), candidate, null, WpfRootElementStrategy.Instance));

            // Only the five selections that prefer one tree while keeping the other add UIA.
            // WpfOnly, WpfImproved, WpfImproved_WpfClassicInvisible and
            // UseWpfImprovedApplicationTree add the WPF root alone.
            if (selection == WpfTreeSelection.WpfPreferred || selection == WpfTreeSelection.UiaPreferred
                || selection == WpfTreeSelection.WpfImprovedPreferred || selection == WpfTreeSelection.UiaPreferred_WithWpfImproved
                || selection == WpfTreeSelection.UiaPreferred_WpfImproved)
            {
                // The cast requires the concrete state type, because AddUia works on its internal
                // bucket.
                AddUia((GlueRuleExecutionStateImpl)state);
            }
        }

        /// <summary>
        /// The selections that the classic plug-in serves; UiaOnly and the WPF.Core selections leave the window to others.
        /// </summary>
        internal static bool IsClassicSelection(WpfTreeSelection selection)
        {
            // UiaOnly and every selection not listed fall to default and return false.
            switch (selection)
            {
                case WpfTreeSelection.WpfOnly:
                case WpfTreeSelection.WpfPreferred:
                case WpfTreeSelection.UiaPreferred:
                case WpfTreeSelection.WpfImproved:
                case WpfTreeSelection.WpfImprovedPreferred:
                case WpfTreeSelection.UiaPreferred_WithWpfImproved:
                case WpfTreeSelection.UiaPreferred_WpfImproved:
                case WpfTreeSelection.WpfImproved_WpfClassicInvisible:
                case WpfTreeSelection.UseWpfImprovedApplicationTree:
                    return true;
                default:
                    return false;
            }
        }

        private void AddUia(GlueRuleExecutionStateImpl state)
        {
            // A new bucket and a new recently-inserted list keep the UIA rule's output apart until
            // it is checked.
            var uiaState = GlueRuleExecutionStateImpl.Copy(state, GlueRuleCopyOptions.NewBucket | GlueRuleCopyOptions.NewRecentlyInserted);
            uiaWindowRule.Execute(uiaState);
            // Merges when the UIA rule gave more than one entry, or exactly one entry that is not
            // null; an empty bucket or a lone null entry is dropped.
            if (uiaState.Bucket.Count > 1 || (uiaState.Bucket.Count == 1 && uiaState.Bucket[0] != null))
            {
                state.InternalBucket.AddRange(uiaState.InternalBucket);
                // Carried over so the outer state also lists these elements as recently inserted.
                foreach (Element e in uiaState.RecentlyInsertedElements)
                    state.RecentlyInsertedElements.Add(e);
            }
        }
    }
}
