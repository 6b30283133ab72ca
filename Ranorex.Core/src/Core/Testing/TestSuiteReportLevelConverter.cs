/*
 * Offers the base report levels as standard values and adds Inherit at the front when the edited
 * instance is a non-root test case.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
    internal class TestSuiteReportLevelConverter : ReportLevel.ReportLevelConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var result = new List<ReportLevel>();
            foreach( ReportLevel reportLevel in base.GetStandardValues( context ))
            {
                result.Add(reportLevel);
            }
            if( context != null )
            {
                var ctc = context.Instance as TestCaseNode;
                // Root test cases get no Inherit choice, and a null context or any other instance
                // type leaves the base list unchanged.
                if (ctc != null && !ctc.IsRootTestCase)
                    result.Insert(0, ReportLevel.Inherit);
            }

            return new StandardValuesCollection(result);
        }
    }
}
