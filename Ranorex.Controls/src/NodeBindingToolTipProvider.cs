using System;
using System.Linq;
using System.Text;

namespace Ranorex.Controls
{
	/// <summary>
	/// Override behavior for the ToolTipProvider because we have multi
	/// line tooltips and want a nice formatting.
	/// This formatting Provider checks if the currend node is a test module
	/// and activates the specific string formatting for this node type only.
	/// </summary>
	class NodeBindingToolTipProvider : Aga.Controls.Tree.IToolTipProvider
	{
		/// <summary>
		/// Get the tooltip for the current Node. The Tooltip also shows the 
		/// data bindings that are set on this node.
		/// </summary>
		/// <param name="node">The node for which the tooltip is activated.</param>
		/// <param name="nodeControl">Ignored.</param>
		/// <returns>A newly created string of the data bindings.</returns>
		public string GetToolTip(Aga.Controls.Tree.TreeNodeAdv node, Aga.Controls.Tree.NodeControls.NodeControl nodeControl)
		{
			var module = TestSuiteUtil.ToTestSuiteEntry(node) as Ranorex.Core.Testing.TestModuleLeaf;
			if(module != null)
			{
				// StringBuilder for the complete ToolTip
				var sb = new StringBuilder();
				// 3 StringBuilders are used, if there is a group with ModuleGroupBindings 
				// only these are used by default.
				var unboundSB = new StringBuilder();
				var boundSB = new StringBuilder();
				var bindedVariables = new Ranorex.Core.Data.ModuleVarItemList();

				// Get the TestSuiteEntries (from current module to root)
				// the first TestSuiteEntryGroup that is a ModuleGroupNode is taken.
				var parentGroup = Ranorex.Core.Testing.TestSuiteEntryHierarchy.GetCurrentAndAncestors(module)
													.OfType<Ranorex.Core.Testing.ModuleGroupNode>()
													.FirstOrDefault();

				// a group is found, so its ModuleGroupBindings are used
				if(parentGroup != null)
				{
					// Add all variables that are defined ingroup info
					foreach(var varList in parentGroup.ModuleGroupBindings.Values)
					{
						foreach(var var in varList)
						{
							bindedVariables.Add(var);
						}
					}
				}
				else
				{
					// add all variables from the module info
					foreach(var var in module.DataBindingMap.Keys)
					{
						bindedVariables.Add(var);
					}
				}

				// nevertheless if a group is found or not, we need to process all 
				// variables to get the unbound variables.
				foreach(var item in module.AvailableModuleVariables.GetSortedCopy())
				{
					if(bindedVariables.Contains(item))
					{
						// if the VarItem in the bindedVariables struct go to bound section
						boundSB.Append(" - " + item.Name + System.Environment.NewLine);
					}
					else
					{
						// if the VarItem is not in the bindedVariables struct go to unbound section
						unboundSB.Append(" - " + item.Name + System.Environment.NewLine);
					}
				}

				// if unbound variables are there, print section name
				if(unboundSB.Length > 0)
				{
					sb.Append("Unbound variables: " 
									+ System.Environment.NewLine 
									+ unboundSB);
				}

                // if bound variables are there, print section name
				if(boundSB.Length > 0)
				{
                    // add the empty line between both sections
					if(unboundSB.Length > 0)
					{
						sb.Append(System.Environment.NewLine);
					}
					sb.Append("Bound variables:" 
									+ System.Environment.NewLine 
									+ boundSB);
				}
				return sb.ToString();
			}
			return string.Empty;
		}
	}
}
