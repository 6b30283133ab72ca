using System;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Repository;
namespace Ranorex.Plugin {
    /// <summary>
    /// Rule that replaces the main excel native form window with excel application element.
    /// </summary>
    public class ExcelApplicationRule : LineageGlueRule {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public ExcelApplicationRule()
          : base ("excelapplicationrule",
                  "Replaces the main excel native form window with Excel application element",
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
                TryAddApplication(state, state.SourceFlavorElement.AsEquivalentWin32FlavorElement());
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to add ExcelApplicationFlavorElement \n" + ex?.ToString());
            }
        }

        private static void TryAddApplication(GlueRuleExecutionState state, Win32FlavorElement replaceCandidate) 
        {
            if(replaceCandidate != null &&
                replaceCandidate.GetType() == typeof(Win32FlavorElement) &&
                replaceCandidate.ClassName == "XLMAIN") {
                using (new Core.Util.EnUsCultureContext())
                {
                    Excel.Application exApp = ExcelWin32FlavorElement.ExcelAppFromHWin(replaceCandidate.Handle);
                    if(exApp != null) {
                        ExcelApplicationFlavorElement excelApp = new ExcelApplicationFlavorElement(replaceCandidate.Handle);
                        state.AddElement(excelApp);
                    }
                }
            }
        }
    }
}
