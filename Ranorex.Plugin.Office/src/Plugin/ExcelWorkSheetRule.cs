/*
 * Adds one worksheet element for each worksheet of an Excel workbook element, after first running
 * the MSAA window rule itself for that workbook.
 */
using System;
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    /// ExcelWorkSheetRule class.
    /// It adds Elements for the WorkSheets
    /// </summary>
    public class ExcelWorkSheetRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExcelWorkSheetRule()
            : base(@"excelworksheetrule", "Creates WorkSheet elements for Excel Workbooks",
            OfficeFlavor.FlavorName, OfficeFlavor.FlavorName, Action.Create)
        {}
        
        /// <summary>
        /// Executes the rule.
        /// </summary>
        /// <param name="state">The GlueRuleExecutionState of the current execution.</param>
        public override void Execute(GlueRuleExecutionState state)
        {            
            // Compares the exact runtime type, so subclasses of ExcelWorkbookFlavorElement do not
            // trigger this rule.
            if (typeof(ExcelWorkbookFlavorElement) == ((object)state.SourceFlavorElement).GetType())
            {                
                // MsaaWindowRule runs first and is then marked skipped for this state; its
                // elements stay added even if adding the worksheets fails below.
                var msaaRule = new MsaaWindowRule();
                msaaRule.Execute(state);
                state.SkipRule(msaaRule.Name);
                
                try
                {
                    TryAddWorkSheets(state);
                }
                catch (Exception ex)
                {
                    logger.Warn(() => "Failed to add ExcelWorkSheetFlavorElements \n" + ex);
                }
            }
        }
        
        private static void TryAddWorkSheets(GlueRuleExecutionState state)
        {
            using(new EnUsCultureContext())
            {
                var excelWbWindow = state.SourceFlavorElement as ExcelWorkbookFlavorElement;
                if (excelWbWindow != null)
                {
                    // Worksheets are added in the order of the workbook's Worksheets collection,
                    // each identified by its name and the workbook element.
                    foreach (Microsoft.Office.Interop.Excel.Worksheet ws in excelWbWindow.WorkBook.Worksheets)
                    {
                        state.AddElement(new ExcelWorkSheetFlavorElement(ws.Name, excelWbWindow));
                    }
                }
            }
        }
    }
}
