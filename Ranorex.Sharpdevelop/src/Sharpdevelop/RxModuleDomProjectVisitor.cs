/*
 * Builds module browser nodes for a project by running an RxModuleDomClassVisitor over each parsed
 * class. Referenced assemblies can be included as well, each reference processed between
 * BeginUpdate and EndUpdate calls on the browser. Classes found in repository code files are left
 * out of the project's own classes.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Controls;
using Ranorex.Core.Data;
using System.Windows.Forms;
using ProjectService=ICSharpCode.SharpDevelop.Project.ProjectService;

namespace Ranorex.Sharpdevelop
{
	public class RxModuleDomProjectVisitor : RxModuleDomVisitor
	{
		readonly IProject project;

		/// <summary>
		/// No DOM entity is passed, so the include-to-folder map is computed here; given a null map
		/// the base constructor would read the project from the entity. External references stay
		/// off until IncludeExternReferences is set.
		/// </summary>
		public RxModuleDomProjectVisitor(IProject project, ModuleBrowserModuleNode parent, TestModuleBrowser testModuleBrowser)
			: base(null, parent, testModuleBrowser, RxTestingUtil.GetIncludeToFolderMap(project))
		{
			this.project = project;
			IncludeExternReferences = false;
		}

		public bool IncludeExternReferences { get; set; }

		public static void AddReferenceNodes(IProject project, ICSharpCode.SharpDevelop.Project.ReferenceProjectItem referenceItem, TestModuleBrowser moduleBrowser)
		{
			try
			{
				// BeginUpdate runs through SafeThreadCall, and the finally block calls
				// EndUpdate(true) the same way, including on the early return for references that
				// are filtered or not reflection content.
				WorkbenchSingleton.SafeThreadCall(new Action(moduleBrowser.BeginUpdate));

				var projectContent = AssemblyParserService.GetProjectContentForReference(referenceItem);

				if (projectContent != null)
				{
					var reflectionContent = projectContent as ReflectionProjectContent;
					if (reflectionContent == null || CodeGenUtil.IsFilteredReference(reflectionContent))
					{
						return;
					}

					var parent = RxTestingUtil.GetOrAddModuleFolderNode(project, moduleBrowser);
				    var includeToFolderMap = RxTestingUtil.GetIncludeToFolderMap(project);
					foreach (var c in projectContent.Classes)
					{
						// Classes from a reference are tagged with the reference's IdGuid, or with
						// its assembly name when IdGuid is null or empty.
						var visitor = new RxModuleDomClassVisitor(c, parent, moduleBrowser, includeToFolderMap)
						{
                            ExternReferenceGuid = !string.IsNullOrEmpty(referenceItem.IdGuid) ? referenceItem.IdGuid : referenceItem.AssemblyName.ToString()
						};
						visitor.Visit();
					}

					// Gets the keys of the shared static ModuleGuidToClassMap, which holds modules
					// from every visit so far, not only from this reference.
					RxTestingUtil.RemoveExistingModuleRemoveTasks(RxModuleDomVisitor.ModuleGuidToClassMap.Keys);
				}
			}
			finally
			{
				WorkbenchSingleton.SafeThreadCall(new Action(() => moduleBrowser.EndUpdate(true)));
			}
		}

		/// <summary>
		/// Also adds references from referenced projects and GAC
		/// </summary>
		public static void AddReferenceNodes(IProject project, TestModuleBrowser moduleBrowser)
		{
		    foreach (var item in project.Items)
		    {
		        // Only Reference items are processed, each with its own BeginUpdate/EndUpdate
		        // pair.
		        if (item.ItemType != ItemType.Reference)
		        {
		            continue;
		        }

			    AddReferenceNodes(project, (ICSharpCode.SharpDevelop.Project.ReferenceProjectItem) item, moduleBrowser);
		    }

		}

        public override void Visit()
		{
			if (IncludeExternReferences)
			{
				AddReferenceNodes(project, moduleBrowser);
			}

			var projectContent = ParserService.GetProjectContent(project);
			if (projectContent != null)
			{
                List<IClass> moduleClasses = new List<IClass>(projectContent.Classes.Count);
			    // Classes in files the project identifies as repository code are skipped; the
			    // remaining classes are then visited under one parent node from
			    // GetModuleParentNode.
			    foreach (IClass c in projectContent.Classes)
			    {
			        var projectFileName = project.FindFile(c.CompilationUnit.FileName);
			        if (FpiUtil.IsRepoCodeFpi(projectFileName))
			        {
			            continue;
			        }
                    moduleClasses.Add(c);
			    }

                var parent = RxTestingUtil.GetModuleParentNode(project, moduleBrowser, IncludeRootFolders);
			    foreach (IClass c in moduleClasses)
			    {
			        // Child visitors inherit this visitor's IncludeRootFolders setting.
			        var visitor = new RxModuleDomClassVisitor(c, parent, moduleBrowser, IncludeToFolderMap)
			        {
			            IncludeRootFolders = IncludeRootFolders,
			        };
			        visitor.Visit();
			    }
			}
		}
	}
}
