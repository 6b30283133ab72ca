/*
 * Replaces a plain Win32 window element of class OpusApp with a Word application element, but only
 * when a Word application object can be obtained from its window handle. Failures are logged as
 * warnings.
 */
using System;
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Substitutes application window with a Word-flavored application element.
    /// </summary>
    public class WordApplicationRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public WordApplicationRule()
            : base(@"wordapplicationrule", "Replaces the main Word native form window with Word application element",
            Win32Flavor.Instance.Name, OfficeFlavor.FlavorName, Action.Replace)
        {}
        
        /// <summary>
        /// Executes the rule.
        /// </summary>
        /// <param name="state">The GlueRuleExecutionState of the current execution.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            try
            {
                TryAddApplication(state, state.SourceFlavorElement.AsEquivalentWin32FlavorElement());
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to add WordApplicationFlavorElement \n" + ex);
            }
        }
        
        private static void TryAddApplication(GlueRuleExecutionState state, Win32FlavorElement replaceCandidate)
        {
            // Only an exact Win32FlavorElement, not a subclass, with class name OpusApp qualifies;
            // anything else returns without adding an element.
            if (replaceCandidate == null ||
                replaceCandidate.GetType() != typeof(Win32FlavorElement) ||
                replaceCandidate.ClassName != "OpusApp")
                return;

            using (new EnUsCultureContext())
            {
                // The application object serves only as a check: the new element is built from the
                // window handle alone.
                var app = WordWin32FlavorElement.WordAppFromHWin(replaceCandidate.Handle);
                if(app != null)
                {
                    var wordApplicationFlavorElement = new WordApplicationFlavorElement(replaceCandidate.Handle);
                    state.AddElement(wordApplicationFlavorElement);
                }
            }
        }
    }
}
