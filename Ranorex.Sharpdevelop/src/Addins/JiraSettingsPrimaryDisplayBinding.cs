/*
 * Display binding that claims settings files recognized by the settings-file check and opens them
 * in the form-based settings view. It reports full confidence for any content and always calls
 * itself the preferred binding, so the only filter is the file-name test in
 * CanCreateContentForFile. Construction and content creation write trace messages only when
 * tracing is enabled.
 */
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Integrations.Jira;

namespace Ranorex.Addins
{
    public sealed class JiraSettingsPrimaryDisplayBinding : IDisplayBinding
    {
        public double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType)
        {
            return 1.0;
        }

        public JiraSettingsPrimaryDisplayBinding()
        {
            if (LoggingService.IsTraceEnabled)
            {
                LoggingService.Trace("New JiraSettingsPrimaryDisplayBinding");
            }
        }

        public bool CanCreateContentForFile(string fileName)
        {
            return JiraUtil.IsJiraSettingsFile(fileName);
        }

        public IViewContent CreateContentForFile(OpenedFile file)
        {
            if (LoggingService.IsTraceEnabled)
            {
                LoggingService.Trace("JiraSettingsPrimaryDisplayBinding.CreateContentForFile");
            }

            return JiraSettingsPrimaryViewContent.Create(file);
        }

        public bool IsPreferredBindingForFile(string fileName)
        {
            return true;
        }
    }
}
