/*
 * Opens files whose extension equals ModuleGroupTable.FileExtensionWithDot in a
 * ModuleGroupsViewContent. The extension is compared as a case-sensitive string.
 * CreateContentForFile builds the view and forces the opened file to load into it before returning
 * the view.
 */
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Core.Testing;

namespace Ranorex.Addins
{
    public class ModuleGroupsDisplayBinding : IDisplayBinding
    {
    	public ModuleGroupsDisplayBinding() {
    		if(LoggingService.IsTraceEnabled) {
    			LoggingService.Trace("ModuleGroupsDisplayBinding");
    		}
    	}
    	
    	public bool CanCreateContentForFile(string fileName)
    	{
    		if(LoggingService.IsTraceEnabled) {
    			LoggingService.Trace("ModuleGroupsDisplayBinding.CanCreateContentForFile");
    		}
    		if(Path.GetExtension(fileName) == ModuleGroupTable.FileExtensionWithDot) {
    			return true;
    		}
    		return false;
    	}
    	
    	public IViewContent CreateContentForFile(OpenedFile file)
    	{
    		if(LoggingService.IsTraceEnabled) {
    			LoggingService.Trace("ModuleGroupsDisplayBinding.CreateContentForFile");
    		}
            ModuleGroupsViewContent viewContent = new ModuleGroupsViewContent(file);
            file.ForceInitializeView(viewContent);
            return viewContent;
	    }
    	
    	/// <summary>
    	/// Neither the preference check nor auto-detection inspects the file. Every name gets true
    	/// and every content gets 1.0.
    	/// </summary>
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
