/*
 * Read-only property view of a user code module. The constructor fetches the file's parse
 * information and looks up the module class. Any exception, including a missing parse result, is
 * logged as a warning and leaves moduleClass null. VisibleProperties then returns null, while Name
 * and XmlDocSummary read moduleClass directly.
 */
using System.ComponentModel;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using Ranorex.Core;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	[TypeDescriptionProvider("Ranorex.Controls.IVisiblePropertiesDescriptionProvider, Ranorex.Controls")]
	class UserCodeModuleOwner : IVisibleProperties
	{
		readonly ParseInformation pi;
		readonly IClass moduleClass;
		
		public UserCodeModuleOwner(string fileName) {
			pi = ParserService.GetParseInformation(fileName);
			try {
				moduleClass = RxTestingUtil.FindModuleClass(pi.CompilationUnit.Classes);
			} catch(System.Exception ex) {
				LoggingService.Warn("Could not resolve UserCode module properties: ", ex);
			}
		}
		
		[Browsable(false)]
		public object VisibleProperties { get {
			return moduleClass != null ? this : null; } }
		
		public string Name { get { return moduleClass.Name; } }
		
		[DisplayName("XmlDoc summary")]
		public string XmlDocSummary { get {
			return CodeGenUtil.GetCodeDocSummary(moduleClass); } }
		
		[Browsable(false)] public bool IsReadOnly { get { return true; } }
	}
}
