/*
 * Tells whether a file is a report log by passing the name on to Report.IsReportFile. It holds no
 * state and adds no checks of its own, so the name goes through unchanged.
 */
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Editor.CodeCompletion;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Widgets;


using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;


using Ranorex.Core.Recorder;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;

namespace Ranorex.Sharpdevelop
{
	internal class ReportUtil
	{
		internal static bool IsRxLogFile (string logFileName)
		{
			return Report.IsReportFile (logFileName);
		}
	}
}
