/*
 * Joins report item and activity, adding a display path and internal report children.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Reporting
{
  internal interface IActivityReportItem : IReportItem, IActivity
	{
		string DisplayPath {get;}

    IEnumerable<IReportItemInternal> ReportItemChildren {get;}
	}
}
