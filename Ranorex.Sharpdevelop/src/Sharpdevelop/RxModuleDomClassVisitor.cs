/*
 * Turns a class parsed by SharpDevelop's DOM into a module browser node when it carries a
 * TestModule attribute and passes RxTestingUtil.ImplementsITestModule, and records that module's
 * data in the static maps of RxModuleDomVisitor, keyed by its repository GUID. Visit places the
 * module under a project folder or, for classes from referenced assemblies, under folders built
 * from the namespace, and then reuses or creates the module node. When properties are included, it
 * resets the module's property lists and hands each valid property to an
 * RxModuleDomPropertyVisitor below the node. The inherited parent field is reassigned along the
 * way.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Visitor that adds module browser nodes for test module classes
    /// </summary>
    public class RxModuleDomClassVisitor : RxModuleDomVisitor
    {
        public RxModuleDomClassVisitor(IEntity domContent, ModuleBrowserNode parent, TestModuleBrowser testModuleBrowser, IDictionary<string, ProjectItem> includeToFolderMap = null)
            : base(domContent, parent, testModuleBrowser, includeToFolderMap)
        {
        }

        /// <summary>
        /// RefId given to the top namespace folder that AddExternReferenceNodes creates; deeper
        /// folders get it as a prefix of their RefId.
        /// </summary>
        public string ExternReferenceGuid{ get; set; }

        public override void Visit()
        {
            ModuleBrowserModuleNode treeElementInfoModuleNode = null;
            // Kept when the attribute has no second argument or when that argument cannot be
            // converted.
            var moduleType = ModuleType.ExternalDefined;
            IClass classContent = this.domContent as IClass;
            if (classContent != null) {
                IProject project = classContent.ProjectContent.Project as IProject;
                string fileName = GetFileName(classContent);

                if (classContent.Attributes.Count > 0) {
                    foreach (IAttribute attribute in classContent.Attributes) {
                        string repoGuid = null;
                        string attName = CodeGenUtil.GetAttributeName(attribute);
                        // Attributes are matched by short name against TestModuleAttribute.
                        if (attribute.PositionalArguments != null && (attName == typeof(TestModuleAttribute).Name)) {
                            if (RxTestingUtil.ImplementsITestModule(classContent)) {
                                string tmpString = null;
                                // Only a string first argument becomes the GUID; otherwise
                                // repoGuid stays null and no module node is made, though the
                                // folders below are still created.
                                if (attribute.PositionalArguments.Count > 0) {
                                    tmpString = attribute.PositionalArguments[0] as string;
                                    if (tmpString != null) {
                                        repoGuid = tmpString;
                                    }
                                }
                                // The second argument may be a ModuleType name or an int; a failed
                                // string conversion is swallowed and the default kept, while an
                                // int such as 2 is cast directly to ModuleType.
                                if (attribute.PositionalArguments.Count > 1) {
                                    tmpString = attribute.PositionalArguments[1] as string;
                                    if (tmpString != null) {
                                        try {
                                            moduleType = ValueConverter.FromString<ModuleType>(tmpString);
                                        }
                                        catch {}
                                    } else if (attribute.PositionalArguments[1] is int) {
                                        moduleType = (ModuleType) (int)attribute.PositionalArguments[1];
                                    }
                                }
                                string relPath = string.Empty;
                                if (project != null) {
                                    // parent is replaced by the folder node for the file's
                                    // location, and relPath receives that folder's path.
                                    this.parent = RxTestingUtil.GetOrAddModuleParentFolder(
                                            project, fileName, out relPath, this.moduleBrowser, this.parent,
                                            IncludeRootFolders, IncludeToFolderMap);
                                } else if (classContent.ProjectContent is ICSharpCode.SharpDevelop.Dom.ReflectionProjectContent) {
                                    // For a referenced assembly, parent becomes the innermost
                                    // namespace folder and relPath is the namespace with dots
                                    // replaced by backslashes.
                                    AddExternReferenceNodes(classContent.Name, classContent.Namespace, out relPath);
                                }
                                
                                // break ends the attribute loop, so at most one matching attribute
                                // is handled per class.
                                if (repoGuid == null || !RxModuleDomVisitor.IncludeModules) { break; }
                                if (this.parent == null) {
                                    // Fallback when no folder node was found or built above.
                                    this.parent = RxTestingUtil.GetModuleParentNode(project, this.moduleBrowser, IncludeRootFolders);
                                }

                                // An existing node with the same GUID is reused so repeated visits
                                // don't add duplicates; only its text is refreshed if the class
                                // was renamed.
                                treeElementInfoModuleNode = TestModuleBrowser.GetExistingNodeByGuid(this.parent, repoGuid) as ModuleBrowserModuleNode;
                                if (treeElementInfoModuleNode == null) {
                                    treeElementInfoModuleNode = RxTestingUtil.CreateModuleNodeStudio(classContent.Name, repoGuid, fileName, moduleType, null);
                                    if (treeElementInfoModuleNode is Ranorex.Addins.RecorderModuleNodeStudio) {
                                        // Recorder modules have their mode cached by GUID.
                                        UpdateTreeNodeRecorder.RecordTableIdToMode[repoGuid] = (treeElementInfoModuleNode as Ranorex.Addins.RecorderModuleNodeStudio).RecorderMode;
                                    }
                                    this.parent.AddNode(treeElementInfoModuleNode, false);
                                } else {
                                    if (treeElementInfoModuleNode.Text != classContent.Name) {
                                        treeElementInfoModuleNode.Text = classContent.Name;
                                    }
                                }

                                treeElementInfoModuleNode.IsExternRefNode = classContent.ProjectContent is ReflectionProjectContent;

                                string description = CodeGenUtil.GetCodeDocSummary(classContent);
                                treeElementInfoModuleNode.Description = description;

                                // update module doc/relative path/classname maps
                                RxModuleDomVisitor.ModuleGuidToDocSummaryMap[repoGuid] = description;
                                if (project != null) {
                                    // For project classes the path is prefixed with the project
                                    // name, for example "Proj" and "Modules\Login" become
                                    // "Proj\Modules\Login"; reference paths stay unprefixed.
                                    relPath = Path.Combine(project.Name, relPath);
                                }
                                // A null or empty file name leaves any earlier entry for this GUID
                                // in place.
                                if (!String.IsNullOrEmpty (fileName)) {
                                    RxModuleDomVisitor.ModuleGuidToFileNameMap[repoGuid] = fileName;
                                }
                                RxModuleDomVisitor.ModuleGuidToClassMap[repoGuid] = classContent;
                                RxModuleDomVisitor.ModuleGuidToRelativePathMap[repoGuid] = relPath;
                                RxModuleDomVisitor.ModuleGuidToClassNameMap[repoGuid] = classContent.Name;
                                RxModuleDomVisitor.ModuleGuidToFullClassNameMap[repoGuid] = classContent.FullyQualifiedName;

                                ICollection<CaseInsensitiveString> moduleGuids;
                                // One class name can map to several GUIDs, so the set is created
                                // lazily on the first sighting and GUIDs are added to it.
                                if (!RxModuleDomVisitor.ClassNameToModuleGuidsMap.TryGetValue(classContent.Name, out moduleGuids)) {
                                    RxModuleDomVisitor.ClassNameToModuleGuidsMap[classContent.Name] = moduleGuids = new RxSyncCollection<CaseInsensitiveString>(new HashSet<CaseInsensitiveString>(), RxModuleDomVisitor.ClassNameToModuleGuidsMap);
                                }
                                moduleGuids.Add(repoGuid);

                                treeElementInfoModuleNode.FileName = GetFileName(classContent);
                                UpdateTreeNodeRecorder.Instance.Attach(treeElementInfoModuleNode);
                                treeElementInfoModuleNode.Image = Ranorex.Controls.TestSuiteUtil.GetTestModuleIcon(moduleType, repoGuid);
                                treeElementInfoModuleNode.RefId = repoGuid;
                                treeElementInfoModuleNode.ModuleType = moduleType;
                                break;
                            }
                        }
                    }
                }
            }

            // add properties of module
            if (treeElementInfoModuleNode != null && RxModuleDomVisitor.IncludeProperties) {
                // treeElementInfoModuleNode is only set inside the class branch, so classContent
                // is non-null in this block.
                CaseInsensitiveString moduleGuid = treeElementInfoModuleNode.RefId;
                // Both property lists are replaced with empty ones before any property visitor
                // runs, so properties from an earlier visit are dropped.
                RxModuleDomVisitor.ModuleGuidToPropertiesMap[moduleGuid] = new Ranorex.Core.Data.ModuleVarItemList();
                RxModuleDomVisitor.ModuleGuidToInternalProperties[moduleGuid] = new Ranorex.Core.Data.ModuleVarItemList();

                foreach (IProperty propertyContent in classContent.Properties) {
                    // Properties with no name, or that fail RxTestingUtil.IsValidTypeProperty, get
                    // no node.
                    if (!String.IsNullOrEmpty(propertyContent.Name) && moduleGuid != null && RxTestingUtil.IsValidTypeProperty(propertyContent)) {
                        new RxModuleDomPropertyVisitor(propertyContent, treeElementInfoModuleNode, this.moduleBrowser, IncludeToFolderMap).Visit();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the compilation unit's file name, falling back to the assembly location for classes
        /// loaded by reflection; it may still return null.
        /// </summary>
        private static string GetFileName(IClass classContent)
        {
            string fileName = classContent.CompilationUnit.FileName;
            if (fileName == null) {
                ReflectionProjectContent referenceProjectContent = classContent.ProjectContent as ReflectionProjectContent;
                if (referenceProjectContent != null) {
                    fileName = referenceProjectContent.RealAssemblyLocation;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Icons are loaded once and shared by all visitor instances.
        /// </summary>
        static readonly System.Drawing.Bitmap referenceIcon = ICSharpCode.SharpDevelop.IconService.GetBitmap ("Menu_Reference16");
        static readonly System.Drawing.Bitmap closedFolderBitmap = ICSharpCode.SharpDevelop.IconService.GetBitmap("Menu_ClosedFolder16");
        /// <summary>
        /// Walks the namespace one segment at a time, reusing an existing child folder or creating
        /// one, and moves parent down at each step; for "Lib.Tests.Login" it yields Lib (RefId
        /// ExternReferenceGuid, reference icon) &gt; Tests (RefId ExternReferenceGuid + "Tests")
        /// &gt; Login (RefId ExternReferenceGuid + "TestsLogin") and relPath "Lib\Tests\Login".
        /// </summary>
        void AddExternReferenceNodes (string fileName, string nameSpace, out string relPath)
        {
            var parts = nameSpace.Split('.');
            if (parts.Length > 0) {
                // The first segment is the reference root, so it alone gets ExternReferenceGuid
                // and the reference icon.
                var node = TestModuleBrowser.GetExistingNode(parent, parts [0]);
                if (node == null) {
                    var folder = TestModuleBrowser.AddFolderNode(parent, parts [0]);
                    folder.RefId = ExternReferenceGuid;
                    folder.IsExternRefNode = true;
                    folder.Image = referenceIcon;
                    parent = folder;
                } else {
                    parent = node;
                }
            }
            for (int i = 1; i < parts.Length; i++) {
                var node = TestModuleBrowser.GetExistingNode(parent, parts [i]);
                if (node == null) {
                    var folder = TestModuleBrowser.AddFolderNode(parent, parts [i]);
                    // The RefId builds on the parent's RefId, with an empty prefix if the parent
                    // has none; reused folders keep the RefId they already have.
                    folder.RefId = (parent.RefId == null ? "" : parent.RefId.ToString ()) + parts [i];
                    folder.IsExternRefNode = true;
                    folder.Image = closedFolderBitmap;
                    parent = folder;
                } else {
                    parent = node;
                }
            }
            relPath = nameSpace.Replace('.', '\\');
        }
    }
}
