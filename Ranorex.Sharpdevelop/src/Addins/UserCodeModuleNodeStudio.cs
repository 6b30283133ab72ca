/*
 * A module tree node for user code modules. Source builds a new UserCodeModuleOwner for the node's
 * file on every read, so nothing is cached and clearing or updating the source has nothing to do.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Addins
{
	class UserCodeModuleNodeStudio : ModuleNodeStudio
	{
		public UserCodeModuleNodeStudio(string text, CaseInsensitiveString moduleGuid, string fileName)
			: base(text, moduleGuid, fileName, ModuleType.UserCode)
		{
		}
		
		public override object Source { get {
			return new UserCodeModuleOwner(FileName); } }
		
		public override void ClearSource() {}
		
		public override void UpdateSource() {}
	}
}
