/*
 * Lets the IDE open recording files in a RecorderPrimaryViewContent. Only a file that
 * RecorderUtil.IsRecordingFile accepts can get this binding. It reports itself as preferred for
 * every file and gives full certainty on auto-detection, so that check is the only filter.
 */
using System.IO;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	public class RecorderPrimaryDisplayBinding : IDisplayBinding
	{
		public RecorderPrimaryDisplayBinding()
		{
			if(LoggingService.IsTraceEnabled)
				LoggingService.Trace("New RecorderPrimaryDisplayBinding");
		}
		
		public bool CanCreateContentForFile(string fileName)
		{
			if(LoggingService.IsTraceEnabled)
				LoggingService.Trace("RecorderPrimaryDisplayBinding.CanCreateContentForFile");
			
			return RecorderUtil.IsRecordingFile(fileName);
		}	

		public IViewContent CreateContentForFile(OpenedFile file)
		{
			if(LoggingService.IsTraceEnabled)
				LoggingService.Trace("RecorderPrimaryDisplayBinding.CreateContentForFile");
			
			RecorderPrimaryViewContent content = RecorderPrimaryViewContent.Create( file );
			
			// Loads the opened file into the new view before the view is returned to the IDE.
			file.ForceInitializeView(content);
			
			return content;
		}
		
		public bool IsPreferredBindingForFile(string fileName)
		{
			return true;
		}

		public double AutoDetectFileContent(string fileName, Stream fileContent, string detectedMimeType)
		{
			return 1.0;
		}
	}
}
