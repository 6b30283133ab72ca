/*
 * Abstract module-browser node that also acts as an item source; each subclass supplies the source
 * object and decides how to refresh or release it.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Controls;
using System.Windows.Forms;

namespace Ranorex.Addins
{
	abstract class ModuleNodeStudio : ModuleBrowserModuleNode, IHasItemSource
    {
		protected ModuleNodeStudio(string text, CaseInsensitiveString moduleGuid, string fileName, ModuleType? type)
			: base(text, moduleGuid, fileName, type)
		{
		}

		public abstract object Source { get; }
		public abstract void UpdateSource();
		public abstract void ClearSource();
	}
}
