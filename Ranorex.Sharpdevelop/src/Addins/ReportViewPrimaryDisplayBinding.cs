/*
 * Display binding for report log files. When the single-view option is on, opening a report first
 * closes every open report view. The closes are queued on the UI thread, and if any view was found
 * the file is reopened by a later queued call and null is returned, so the new view is created
 * only after the old ones are closed. Closing a view whose window doesn't exist yet is queued
 * again until the window appears or the view is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    internal class ReportViewPrimaryDisplayBinding : IDisplayBinding
    {
        #region IDisplayBinding implementation

        public bool CanCreateContentForFile(string fileName)
        {
            try
            {
                return ReportUtil.IsRxLogFile(fileName);
            }
            catch (Exception e)
            {
                LoggingService.Error("Failed to check if content can be created for file.", e);
                // Any error during the check means the file is not claimed.
                return false;
            }
        }

        public IViewContent CreateContentForFile(OpenedFile file)
        {
            if (Sharpdevelop.AlvoViaOptions.RxReportSingleView)
            {
                var viewsToClose = new List<IViewContent>();
                foreach (var v in WorkbenchSingleton.Workbench.PrimaryViewContents)
                {
                    if (v.PrimaryFileName != null && v is ReportViewPrimaryViewContent)
                    {
                        viewsToClose.Add(v);
                    }
                }
                WorkbenchSingleton.SafeThreadAsyncCall(CloseViews, viewsToClose);
                if (viewsToClose.Count > 0)
                {
                    WorkbenchSingleton.SafeThreadAsyncCall(() =>
                    {
                        FileService.OpenFile(file.FileName);
                    });
                    // Returning null creates no content now; the OpenFile call, queued after
                    // CloseViews, opens the file again.
                    return null;
                }
            }

            return new ReportViewPrimaryViewContent(file);
        }

        public bool IsPreferredBindingForFile(string fileName)
        {
            return true;
        }

        public double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType)
        {
            return 1.00;
        }

        #endregion

        private static void CloseViews(List<IViewContent> viewsToClose)
        {
            foreach (var viewContent in viewsToClose)
            {
                CloseView(viewContent);
            }
        }

        private static void CloseView(IViewContent view)
        {
            if (view.IsDisposed)
                return;

            if (view.WorkbenchWindow == null)
            {
                //maybe the window is not created fully at the moment - retry later
                WorkbenchSingleton.SafeThreadAsyncCall(CloseView, view);
                return;
            }

            try
            {
                // Close errors are caught and logged per view, so one failing view doesn't stop
                // CloseViews from closing the rest.
                view.WorkbenchWindow.CloseWindow(false);
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }
        }
    }
}
