/*
 * Lets the workbench open repository files in the repository designer. CanCreateContentForFile
 * accepts only files that RepositoryUtil recognizes as repositories. CreateContentForFile builds a
 * RepositoryPrimaryViewContent and forces the file to initialize it before returning it.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Sharpdevelop;

namespace RxObjectRepository
{
    /// <summary>
    /// Defines a DisplayBinding to be used when .rxrep file is opened in SharpDevelop.
    /// </summary>
    public class RepositoryPrimaryDisplayBinding : IDisplayBinding
    {
        public RepositoryPrimaryDisplayBinding() {
            if (LoggingService.IsTraceEnabled) {
                LoggingService.Trace("New RepositoryPrimaryDisplayBinding");
            }
        }

        public bool CanCreateContentForFile(string fileName) {
            if (LoggingService.IsTraceEnabled) {
                LoggingService.Trace("RepositoryPrimaryDisplayBinding.CanCreateContentForFile");
            }
            return RepositoryUtil.IsRepositoryFile(fileName);
        }

        public IViewContent CreateContentForFile(OpenedFile file) {
            if (LoggingService.IsTraceEnabled) {
                LoggingService.Trace("RepositoryPrimaryDisplayBinding.CreateContentForFile");
            }

            var viewContent = RepositoryPrimaryViewContent.Create(file);

            // the view content is not initialized yet, do it now silently
            file.ForceInitializeView(viewContent);

            return viewContent;
        }

        /// <summary>
        /// Returns true for any file name; the repository file filter applies only in
        /// CanCreateContentForFile.
        /// </summary>
        public bool IsPreferredBindingForFile(string fileName) {
            return true;
        }

        /// <summary>
        /// Returns the fixed value 1, whatever the name, stream content or detected MIME type.
        /// </summary>
        public double AutoDetectFileContent(string fileName, System.IO.Stream fileContent, string detectedMimeType) {
            return 1;
        }
    }
}
