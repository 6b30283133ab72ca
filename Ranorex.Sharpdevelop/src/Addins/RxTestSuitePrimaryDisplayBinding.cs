/*
 * Display binding that opens test suite files in their own view. The IDE asks
 * CanCreateContentForFile, which matches the extension ignoring case. It then calls
 * CreateContentForFile, which builds the view and has the opened file initialize it before
 * returning it.
 */
using System;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Libs.Domain;

namespace Ranorex.Addins
{
    public class RxTestSuitePrimaryDisplayBinding : IDisplayBinding
    {
        #region Constructors
        public RxTestSuitePrimaryDisplayBinding()
        {
            if (LoggingService.IsTraceEnabled)
                LoggingService.Trace("RxTestSuitePrimaryDisplayBinding");
        }
        #endregion

        #region IDisplayBinding Members
        public bool CanCreateContentForFile(string fileName)
        {
            if (LoggingService.IsTraceEnabled)
                LoggingService.Trace("RxTestSuitePrimaryDisplayBinding.CanCreateContentForFile");

            // Path.GetExtension includes the dot, so a dot is put in front of the configured
            // extension before comparing.
            if (("." + FileExtensions.TestSuiteExtension).Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase))
                return true;
            
            return false;
        }

        public IViewContent CreateContentForFile(OpenedFile file)
        {
            if (LoggingService.IsTraceEnabled)
                LoggingService.Trace("RxTestSuitePrimaryDisplayBinding.CreateContentForFile");
            
            var viewContent = new RxTestSuitePrimaryViewContent(file);
            file.ForceInitializeView(viewContent);
            return viewContent;
        }

        /// <summary>
        /// This method and AutoDetectFileContent give the same answer for every file name and
        /// content: true and 1.
        /// </summary>
        public bool IsPreferredBindingForFile(string fileName)
        {
            return true;
        }

        public double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType)
        {
            return 1;
        }
        #endregion
    }
}
