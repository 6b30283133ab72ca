/*
 * Turns a property that carries a TestVariableAttribute into a property node under the parent
 * module node, and records it as a module variable in the shared static maps.
 */
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core.Data;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Controls;

namespace Ranorex.Sharpdevelop
{
	public class RxModuleDomPropertyVisitor : RxModuleDomVisitor
	{
	    public RxModuleDomPropertyVisitor(IEntity domContent, ModuleBrowserNode parent, TestModuleBrowser testModuleBrowser, IDictionary<string, ProjectItem> includeToFolderMap)
			: base(domContent, parent, testModuleBrowser, includeToFolderMap)
		{ }

		public override void Visit()
		{
			IProperty property = domContent as IProperty;
			DefaultProperty defaultProperty = domContent as DefaultProperty;
			// Only properties that are also DefaultProperty instances and pass IsValidTypeProperty
			// are considered.
			if (property == null || defaultProperty == null)
				return;

			if (!RxTestingUtil.IsValidTypeProperty(defaultProperty))
				return;

			string guid = null;
			// The attribute is matched by name, and the loop does not stop at a match, so with two
			// matching attributes the GUID of the last one is used. A property without a string
			// first argument gets no node.
			foreach (IAttribute attribute in domContent.Attributes)
			{
				if (CodeGenUtil.GetAttributeName(attribute) == typeof(TestVariableAttribute).Name &&
						attribute.PositionalArguments != null && attribute.PositionalArguments.Count > 0)
				{
					guid = attribute.PositionalArguments[0] as string;
				}
			}
			
			ModuleBrowserPropertyNode node = null;
			try
			{
				if (guid != null)
				{
					// An existing node with this GUID under the parent is reused; otherwise a new
					// one is added.
					node = TestModuleBrowser.GetExistingNodeByGuid(parent, guid) as ModuleBrowserPropertyNode;
					if (node == null)
					{
                        node = TestModuleBrowser.AddProperty(parent, property.Name, guid);
					}
					var valueInfoItem = new ModuleVarItem(node.Text, guid, null, node.Text, domContent.DeclaringType.FullyQualifiedName, string.Empty);

					// The variable is recorded only when the parent's RefId already has a list in
					// ModuleGuidToPropertiesMap; an exception while recording it as internal is
					// caught, and the variable is still added to the main list.
					if (ModuleGuidToPropertiesMap.ContainsKey(parent.RefId))
					{
					    try
					    {
					        if (property.IsInternal)
					        {
					            var project = (IProject)domContent.DeclaringType.ProjectContent.Project;
					            ModuleGuidToInternalProperties[parent.RefId].Add(valueInfoItem);
					        }
					    }
					    catch { }
					    ModuleGuidToPropertiesMap[parent.RefId].Add(valueInfoItem);
					}
				}
			}
			catch{}
			
			if (node != null)
			{
				
				// Only AbstractEntity content gives the node a file name and the property's begin
				// line.
				if(domContent is AbstractEntity)
				{
					node.FileName = (((IEntity)property).DeclaringType).CompilationUnit.FileName;
					node.CodeLinePos = property.Region.BeginLine;
				}
				
				node.Image = SharpDevelopHelper.PropertiesIcon;
			}
		}
	}
}
