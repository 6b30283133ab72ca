using System;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Repository;
namespace Ranorex.Plugin {
    /// <summary>
    /// Rule that creates element for excelworkbook.
    /// </summary>
    public class ExcelWorkBookRule : LineageGlueRule {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public ExcelWorkBookRule()
          : base ("excelworkbookrule",
                  "Creates elements for Excel Workbooks",
                  Win32Flavor.Instance.Name,
                  OfficeFlavor.FlavorName,
                  LineageGlueRule.Action.Replace) {
            // NOTE: do NOT change this back to Comptibility
            //       NativeWindow -> NativeWindow+Excel
            //       if you have no test exception as this
            //       decreases the overview/resolving performance!
            //       Particulary in the ActionRecorder.
        }
            
        public override void Execute(GlueRuleExecutionState state) 
        {
            try
            {
                TryAddWorkBook(state);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to add ExcelWorkbookFlavorElement \n" + ex?.ToString());
            }
        }

        private static void TryAddWorkBook(GlueRuleExecutionState state) 
        {
            Win32FlavorElement replaceCandidate = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();

            if (replaceCandidate != null && state.SourceFlavorElement.GetType() == typeof(Win32FlavorElement) &&
                replaceCandidate.ClassName == "EXCEL7")
            {
                var workbook = ExcelWorkbookFlavorElement.TryCreateFromHwnd(replaceCandidate.Handle);
                if (workbook != null)
                    state.AddElement(workbook);
            }
        }
    }
}
