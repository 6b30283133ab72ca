using System;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
	/// <summary>
	/// Utility class that offers helpers for test module/suite execution.
	/// </summary>
	internal static class TestRunHelper
	{
		internal static TestResult HandleError(Exception ex)
		{
			ActivityStack.Current.Status = ActivityStatus.Failed;
			
			if (ProcessAbortListener.IsUserAbortException(ex))
				return SetAbortState();

			ActivityStack.Current.ErrorMessage = ex.Message;
			ReportError(ex);
			
			var re = ex as RanorexException;
			if(re == null)
				return TestResult.Failed;

			return BaseServices.MaintenanceMode.ShowHandledException(re)
				== Core.Controls.MaintenanceMode.MaintenanceModeResult.Abort
					? SetAbortState()
					: TestResult.Failed;
		}

		internal static SimpleReportMetadata CreateMetaData(Exception ex)
		{
			var metaData = new SimpleReportMetadata("stacktrace", ex.StackTrace);
			string code;
			int codeLine;
			if (Libs.ExceptionHelper.GetFileInfoFromException(ex, out code, out codeLine, new[] { ".RepoItemInfo", "RepositoryFolders", "Repository.get" }))
			{
				metaData = metaData.Add("codefile", code).Add("codeline", codeLine.ToString());
			}

			return metaData;
		}

		private static TestResult SetAbortState()
		{
			TestSuiteRunner.RunAborted = true;
			return TestResult.FailedStopped;
		}

		private static void ReportError(Exception ex)
		{
			var metaData = CreateMetaData(ex);
			var message = Libs.ExceptionHelper.GetExceptionFullMessage(ex, "\r\n");

			// Special case because these message are displayed when a ValidationException occurred, but we didn't want
			// to handle this exception explicitly, therefor it counts as a expected exception if aborted.
			var isValidationException = ex is Ranorex.ValidationException;
			if (isValidationException)
			{
				message = "Module execution was aborted because a validation step has failed. " + message;
			}

			var escapedMessage = TestReport.EscapeMessage(message);
			var rex = ex as RanorexException;
			Report.LogHtml(ReportLevel.Error, "Module", escapedMessage, metaData, rex?.GetReportMetadata());
		}
	}
}
