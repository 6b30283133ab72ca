/*
 * Tree model for a module browser, rooted at a ModuleBrowserNode. GetExistingNodeById scans only a
 * node's direct children and returns the first ModuleBrowserNode whose RefId matches the id, or
 * null.
 */
using Ranorex.Core;
using Ranorex.Core.Repository;
using Aga.Controls.Tree;

namespace Ranorex.Controls
{
	internal class ModuleBrowserTreeModel : RanorexTreeModel
	{
		public ModuleBrowserTreeModel()
			: base(new ModuleBrowserNode("root"))
		{
		}

		public static ModuleBrowserNode GetExistingNodeById(RanorexTreeNode parent, CaseInsensitiveString id)
		{
			foreach (RanorexTreeNode rtn in parent.Nodes)
			{
				var mrtn = rtn as ModuleBrowserNode;
				if (mrtn			!= null &&
					mrtn.RefId 		== id)
					return mrtn;
			}

			return null;
		}
	}
}
