/*
 * Replaces a plain Win32 window element of class _WwG with a Word document element created from
 * its window handle, logging any failure as a warning.
 */
using System;
using NLog;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// WordDocumentRule class.
    /// It adds elements for Word Documents.
    /// </summary>
    public class WordDocumentRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public WordDocumentRule()
            : base(@"worddocumentrule", "Creates elements for Excel Workbooks",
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
                TryAddWorkBook(state);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to add WordDocumentFlavorElement \n" + ex);
            }
        }
        
        private static void TryAddWorkBook(GlueRuleExecutionState state)
        {
            var hwRect = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
            // The exact-type test applies to the source element itself, while the class name is
            // read from its Win32 equivalent.
            if (hwRect != null &&
                state.SourceFlavorElement.GetType() == typeof(Win32FlavorElement) &&
                hwRect.ClassName == "_WwG")
            {
                // A null result means no document element could be made for this handle, and
                // nothing is added.
                var wordWindow = WordDocumentFlavorElement.TryCreateFromHwnd(hwRect.Handle);

                if (wordWindow != null)
                {
                    state.AddElement(wordWindow);
                }
            }
        }
    }
}
