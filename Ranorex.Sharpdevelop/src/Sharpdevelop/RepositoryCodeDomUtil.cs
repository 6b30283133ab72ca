/*
 * Finds the code members generated for repository entries, finds references to them, and rewrites
 * references in user code after entries are renamed or moved. A member is recognized by a
 * repository attribute whose first argument is a GUID, and TryGetEntityId reads that GUID. A
 * lookup starts at the folder class found by the parent folder's id. From there it goes to that
 * class's properties, to its inner info class and to that class's image getter methods.
 * FindReferencesForEntry passes the members it finds to the SharpDevelop refactoring service.
 * Renaming runs in three steps: GetIdsToUpdate compares the repository with the cached member
 * tree, BuildFullReferenceResults groups each file's references into access chains that contain a
 * changed id, and the private UpdateChangedEntryNames turns each chain into a TextReplacement and
 * applies it on the UI thread.
 */
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.SharpDevelop.Dom.CSharp;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory;
using Ranorex.Core.Repository;
using System.Text;

namespace Ranorex.Sharpdevelop
{
    public class RepositoryCodeDomUtil
    {
        /// <summary>
        /// Each of these names is the attribute's class name including the "Attribute" suffix.
        /// TryGetEntityId compares them with an attribute's short name after appending "Attribute".
        /// </summary>
        internal static readonly string RepositoryImageAttributeName = typeof(RepositoryImageAttribute).Name;
        internal static readonly string RepositoryItemInfoAttributeName = typeof(RepositoryItemInfoAttribute).Name;
        internal static readonly string RepositoryItemAttributeName = typeof(RepositoryItemAttribute).Name;
        internal static readonly string RepositoryFolderAttributeName = typeof(RepositoryFolderAttribute).Name;
        /// <summary>
        /// Unlike the names above, this is the namespace-qualified type name.
        /// </summary>
        internal static readonly string RepoItemInfoTypeName = typeof(RepoItemInfo).FullName;

        /// <summary>
        /// Carries the state of one reference chain into GetTextReplacment: the repository and
        /// member tree, the chain itself, its last node (ReplaceEnd) and the entry that node stands
        /// for, the chain's first node and its entry, and the image name when the last node is an
        /// image getter.
        /// </summary>
        class TextReplacementParams
        {
            public ElementRepository Repo{ get; set; }
            public RepositoryMemberTree RepoCodeTree { get; set; }
            public LinkedList<RepoCodeReference> FullRefLinkedList { get; set; }
            public LinkedListNode<RepoCodeReference> ReplaceEnd { get; set; }
            public RepositoryEntry EndRefEntry { get; set; }
            public LinkedListNode<RepoCodeReference> IdentifierNode { get; set; }
            public string ImageName { get; set; }
            public RepositoryEntry IdentifierEntry { get; set; }
        }

        /// <summary>
        /// Chooses which files FindReferencesForEntry searches for usages: AllReferencingCode uses
        /// the given repository code files, AllUserCode uses all primary code files, and AllCode
        /// leaves the search list empty.
        /// </summary>
        internal enum SearchMode
        {
            AllCode,
            AllReferencingCode,
            AllUserCode
        }


        /// <summary>
        /// Each of these four wrappers reads the GUID from one kind of attribute; id is Guid.Empty
        /// when that attribute is absent.
        /// </summary>
        public static bool TryGetItemImageId(IEntity iEntity, out System.Guid id)
        {
            return TryGetEntityId(iEntity, out id, RepositoryImageAttributeName);
        }

        public static bool TryGetItemInfoId(IEntity iEntity, out System.Guid id)
        {
            return TryGetEntityId(iEntity, out id, RepositoryItemInfoAttributeName);
        }

        public static bool TryGetItemId(IEntity iEntity, out System.Guid id)
        {
            return TryGetEntityId(iEntity, out id, RepositoryItemAttributeName);
        }

        public static bool TryGetRepoFolderID(IEntity iEntity, out System.Guid id)
        {
            return TryGetEntityId(iEntity, out id, RepositoryFolderAttributeName);
        }

        /// <summary>
        /// Tries the item, item info, folder and image attributes in that order and stops at the
        /// first one found, so a member carrying several of them reports the item id.
        /// </summary>
        public static bool TryGetRepoEntryId(IEntity iEntity, out System.Guid id)
        {
            return TryGetItemId(iEntity, out id) || TryGetItemInfoId(iEntity, out id) || TryGetRepoFolderID(iEntity, out id) || TryGetItemImageId(iEntity, out id);
        }

        /// <summary>
        /// Finds the image getter methods for the image id. It takes the folder class of the
        /// entry's parent folder, then that class's inner info class tagged with the entry id, then
        /// the methods tagged with the image id. It returns zero, one or two members: the
        /// parameterless getter first, then the overload with parameters.
        /// </summary>
        public static System.Collections.Generic.List<IMember> FindImageMembersForID(RepositoryEntry repoEntry, System.Guid id, string repoCodeFile, IProgressMonitor monitor)
        {
            System.Collections.Generic.List<IMember> members = new System.Collections.Generic.List<IMember>();
            IClass parentClass = GetDeclaringClassForEntry(repoEntry, repoCodeFile, monitor);
            if (null != parentClass)
            {
                // The info class must be a direct inner class of the folder class; a null result
                // here leaves the list empty.
                parentClass = GetInfoClassForEntry(parentClass, repoEntry.Id, monitor);
            }
            if (null != parentClass)
            {
                RepoIMembers itemImageGetIMembers = new RepoIMembers();
                RepoIMembers itemImageGetWithRectIMembers = new RepoIMembers();
                GetItemImageMethodIMemgers(parentClass, itemImageGetIMembers, itemImageGetWithRectIMembers, monitor);
                IMember imageMember;
                if (itemImageGetIMembers.TryGetValue(id, out imageMember))
                {
                    members.Add(imageMember);
                }
                if (itemImageGetWithRectIMembers.TryGetValue(id, out imageMember))
                {
                    members.Add(imageMember);
                }
            }
            return members;
        }

        /// <summary>
        /// Collects references to the members of the entry, or to its image getters when
        /// info.ImageGuid is set, across every file in repoCodeFileList. Each file is resolved
        /// separately. iMembers[0].DeclaringType is passed to RefactoringService.FindReferences as
        /// the class for every member in the list.
        /// </summary>
        internal static System.Collections.Generic.List<Reference> FindReferencesForEntry(
            RepoEntrySelectionInfo info, SearchMode mode, System.Collections.Generic.List<string> repoCodeFileList, IProgressMonitor monitor)
        {
            System.Collections.Generic.List<Reference> refs = new System.Collections.Generic.List<Reference>();
            using (IProgressMonitor progress = monitor.CreateSubTask(repoCodeFileList.Count))
            {
                // The image name takes the place of the entry name in the task title whenever it
                // is set.
                progress.TaskName = "Searching for repository item: " + (info.ImageName ?? info.Entry.Name);
                progress.Progress = double.NaN;
                System.Collections.Generic.List<string> refRepoCodeFiles = new System.Collections.Generic.List<string>();
                // refRepoCodeFiles holds the files searched for usages. It is separate from
                // repoCodeFileList, which holds the files scanned for the entry's declaration.
                if (mode != SearchMode.AllReferencingCode)
                {
                    if (mode == SearchMode.AllUserCode)
                    {
                        // ConvertAll maps each primary project item to its file name.
                        refRepoCodeFiles = FpiUtil.FindAllPrimaryCodeFiles().ConvertAll((FileProjectItem fpi) => { return fpi.FileName; });
                    }
                }
                else
                {
                    refRepoCodeFiles = repoCodeFileList;
                }

                // The declaring members are looked up in every repository code file whatever the
                // mode; the mode only changes where usages are searched.
                foreach (string repoCodeFile in repoCodeFileList)
                {
                    // The sub-calls receive the outer monitor, not the subtask created above, so
                    // their cancellation checks and progress go to that monitor.
                    System.Collections.Generic.List<IMember> iMembers = GetMembersForEntry(info.Entry, repoCodeFile, info.ImageName, info.ImageGuid, monitor);
                    if (iMembers.Count > 0)
                    {
                        Dictionary<IMember, List<Reference>> results = RefactoringService.FindReferences(iMembers[0].DeclaringType, iMembers, monitor, refRepoCodeFiles);
                        // A cancelled search drops this file's results, but the loop does not
                        // break; the lookups for the next files check the same token and return
                        // early.
                        if (!monitor.CancellationToken.IsCancellationRequested && results != null)
                        {
                            foreach (List<Reference> identRefList in results.Values)
                            {
                                if (identRefList != null)
                                {
                                    refs.AddRange(identRefList);
                                }
                            }
                        }
                    }
                }
            }
            return refs;
        }

        /// <summary>
        /// Returns the properties tagged with the entry's id in the class generated for its parent
        /// folder. A null entry, a file with no parse information or no matching class yields an
        /// empty list.
        /// </summary>
        internal static System.Collections.Generic.List<IMember> FindMembersForEntry(RepositoryEntry repoEntry, string repoCodeFile, IProgressMonitor monitor = null)
        {
            System.Collections.Generic.List<IMember> members = new System.Collections.Generic.List<IMember>();
            if(repoEntry != null)
            {
                IClass parentClass = GetDeclaringClassForEntry(repoEntry, repoCodeFile, monitor);
                if (null != parentClass)
                {
                    FindMemberForID(parentClass, repoEntry, members, monitor);
                }
            }
			return members;
		}

		/// <summary>
		/// Maps each id to the first member found for it in repoCodeFileName. Ids with no member
		/// are left out, and an empty or null file name gives an empty map. A null result from
		/// repository[id] is handled by FindMembersForEntry, which returns an empty list for it.
		/// </summary>
		internal static System.Collections.Generic.Dictionary<System.Guid, IMember> FindPrimaryMembersForEntries(
			System.Collections.Generic.IEnumerable<System.Guid> entryIdList, ElementRepository repository, string repoCodeFileName)
		{
			System.Collections.Generic.Dictionary<System.Guid, IMember> resultDict = new System.Collections.Generic.Dictionary<System.Guid, IMember>();
			if (!string.IsNullOrEmpty(repoCodeFileName))
			{
				foreach (System.Guid id in entryIdList)
				{
					System.Collections.Generic.List<IMember> members = FindMembersForEntry(repository[id], repoCodeFileName, null);
					if (members.Count > 0)
					{
						resultDict[id] = members[0];
					}
				}
			}
			return resultDict;
		}
  
        /// <summary>
        /// Applies renames for every file in resolveResults; each chain is one access expression
        /// that starts at an identifier. A chain is rewritten only if it has more than one node,
        /// its first node resolves to an entry and its last node is a member access.
        /// </summary>
        private static void UpdateChangedEntryNames(ElementRepository repo, RepositoryMemberTree repoCodeTree, Dictionary<string, List<LinkedList<RepoCodeReference>>> resolveResults)
        {
            // The root folder is compared with and taken from repo.RootFolder directly, not
            // through the id indexer.
            bool IsRootFolder(LinkedListNode<RepoCodeReference> identifierNode) =>
                identifierNode.Value.ReferencedId == repo.RootFolder.Id;
            foreach (KeyValuePair<string, List<LinkedList<RepoCodeReference>>> resolvePair in resolveResults)
            {
                // The wrapper is disposed after each file, once that file's changes are committed.
                using (var cfWrapper = new CodeFileWrapper(resolvePair.Key))
                {
                    IDocument cfDoc = cfWrapper.CodeFileDocument;
                    List<TextReplacement> textReplacements = new List<TextReplacement>();

                    //Enumerate all references for the same id
                    foreach (LinkedList<RepoCodeReference> linkedList in resolvePair.Value)
                    {
                        // The first node is always the identifier, because
                        // BuildFullReferenceResults starts each chain with an
                        // IdentifierExpression.
                        LinkedListNode<RepoCodeReference> identifierNode = linkedList.First;

                        RepositoryEntry identifierEntry;

                        if (IsRootFolder(identifierNode))
                        {
                            identifierEntry = repo.RootFolder;
                        }
                        else
                        {
                            identifierEntry = repo[identifierNode.Value.ReferencedId];
                        }

                        // A single-node chain is only the identifier, which has no access path to
                        // rewrite.
                        if (identifierEntry != null && linkedList.Count > 1)
                        {
                            LinkedListNode<RepoCodeReference> last = linkedList.Last;
                            if (last.Value.DomResolveResult is MemberResolveResult)
                            {
                                RepositoryEntry endReferenceEntry = repo[last.Value.ReferencedId];
                                string imageName = null;
                                // When the last id is not an entry, it is treated as an image id.
                                // The entry comes from any repository attribute on the declaring
                                // type of the getter, and the image name is looked up by the id
                                // string. A chain with no image name is skipped.
                                if (null == endReferenceEntry)
                                {
                                    if (TryGetRepoEntryId(((MemberResolveResult)last.Value.DomResolveResult).ResolvedMember.DeclaringType, out System.Guid id))
                                    {
                                        endReferenceEntry = repo[id];
                                    }
                                    if (null != endReferenceEntry)
                                    {
                                        imageName = endReferenceEntry.GetImageName((last.Value.ReferencedId).ToString());
                                    }
                                    if (null == imageName)
                                    {
                                        //Can not find repo item which we search for
                                        continue;
                                    }
                                }
                                if (null != endReferenceEntry)
                                {
                                    // A folder identifier can only start a valid path to an entry
                                    // that lies inside that folder.
                                    if(identifierEntry is RepositoryFolder && !((RepositoryFolder)identifierEntry).IsParent(endReferenceEntry))
                                    {
                                        //Not valid reference 
                                        continue;
                                    }
                                    TextReplacement tr = GetTextReplacment(new TextReplacementParams()  
                                        {
                                            Repo = repo,
                                            RepoCodeTree = repoCodeTree,
                                            FullRefLinkedList = linkedList,
                                            ReplaceEnd = last,
                                            EndRefEntry = endReferenceEntry,
                                            IdentifierNode = identifierNode,
                                            ImageName = imageName,
                                            IdentifierEntry = identifierEntry
                                        });
                                    if (tr != null)
                                    {
                                        textReplacements.Add(tr);
                                    }
                                }
                            }
                        }
                    }
                    if (textReplacements.Count > 0)
                    {
                        // All changes have to be from bottom to top so that the used locations are still valid
                        textReplacements.Sort();
                        // Reverse turns the sorted order around so that later positions in the
                        // file are edited first, and earlier locations are not shifted by text
                        // already inserted.
                        textReplacements.Reverse();
                        foreach (TextReplacement tr in textReplacements)
                        {
                            // The local copy gives each delegate its own replacement instead of
                            // the shared loop variable.
                            TextReplacement trLocal = tr;
                            WorkbenchSingleton.SafeThreadCall(() =>
                                {
                                    // Both coordinates get +1 before PositionToOffset, which takes
                                    // the line and then the column. The replaced length is the
                                    // difference between the two offsets.
                                    int startOffset = cfDoc.PositionToOffset(trLocal.StartLocation.Line + 1, trLocal.StartLocation.Column + 1);
                                    int endOffset = cfDoc.PositionToOffset(trLocal.EndLocation.Line + 1, trLocal.EndLocation.Column + 1);
                                    cfDoc.Replace(startOffset, endOffset - startOffset, trLocal.Text);
                                });
                        }
                        // Commit runs once per file, on the UI thread, after all of that file's
                        // replacements.
                        WorkbenchSingleton.SafeThreadCall<bool>(cfWrapper.Commit, true);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the expression under the caret of the active editor; returns null when the
        /// active view has no text editor.
        /// </summary>
        internal static ICSharpCode.SharpDevelop.Dom.ResolveResult GetCurrentCaretPositionResolveResult()
        {
            var textEditorProvider = WorkbenchSingleton.Workbench.ActiveViewContent as ITextEditorProvider;
            if (textEditorProvider != null)
            {
                var textEditor = textEditorProvider.TextEditor;
                return ICSharpCode.SharpDevelop.ParserService.Resolve(textEditor.Caret.Offset, textEditor.Document, textEditor.FileName);
            }
            return null;
        }

        /// <summary>
        /// Runs only while a view showing the repository of repoViewFpi is open. Changed ids come
        /// from comparing the repository with the cached member tree of repositoryCodeFile, and the
        /// edit itself is marshalled to the UI thread.
        /// </summary>
        internal static void UpdateChangedEntryNames(ElementRepository repo, ICSharpCode.SharpDevelop.Project.FileProjectItem repoViewFpi, string repositoryCodeFile)
        {
            if(null != CodeGenUtil.GetOpenViewContentWithRepository(repoViewFpi))
            {
                RepositoryMemberTree repoCodeTree = RepoEntryCodeReferencesCache.GetOrCreateRepoMemberTree(repositoryCodeFile);
                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.LinkedList<RepoCodeReference>>> resolveResults =
                        RepositoryCodeDomUtil.BuildFullReferenceResults(repositoryCodeFile, RepositoryCodeDomUtil.GetIdsToUpdate(repo, repoCodeTree));
                WorkbenchSingleton.SafeThreadCall(UpdateChangedEntryNames, repo, repoCodeTree, resolveResults);
            }
        }

        /// <summary>
        /// Walks the chain from its last node toward its first, building the corrected access text
        /// and finding the first node it must replace. The first member access whose current name
        /// differs from the expected name sets replaceText. The walk stops at the first node whose
        /// name already matches, and that matching prefix is stripped from replaceText. The
        /// replacement spans from replaceStart's start to ReplaceEnd's end; null means nothing
        /// needs rewriting.
        /// </summary>
        private static TextReplacement GetTextReplacment(TextReplacementParams textReplacementParams)
        {
            string replaceText = string.Empty;
            LinkedListNode<RepoCodeReference> replaceStart = null;
            // The walk begins at the last node, the deepest member in the access expression.
            LinkedListNode<RepoCodeReference> currentNodeToVisit = textReplacementParams.FullRefLinkedList.Last;
            ICSharpCode.NRefactory.Location startLocation;
            //Enumerate through all references to the id
            while (currentNodeToVisit != null)
            {
                RepositoryEntry currentEntry;
                // The end node uses EndRefEntry because, for an image getter, its id is not an
                // entry id.
                if (currentNodeToVisit == textReplacementParams.ReplaceEnd)
                {
                    currentEntry = textReplacementParams.EndRefEntry;
                }
                else
                {
                    currentEntry = textReplacementParams.Repo[currentNodeToVisit.Value.ReferencedId];
                }

                //If we find a valid parent entry add its access name to our replaceText 
                if (currentEntry != null)
                {
                    MemberResolveResult currentResolveResult = currentNodeToVisit.Value.DomResolveResult as MemberResolveResult;
                    // The identifier node is never rewritten. Nodes without an entry or without a
                    // member result are passed over.
                    if (currentResolveResult != null && currentNodeToVisit != textReplacementParams.IdentifierNode)
                    {
                        IMember currentMember = currentResolveResult.ResolvedMember;
                        string entryMemberName = GetEntryMemberCorrectedFullName(textReplacementParams.ImageName, currentEntry, textReplacementParams.IdentifierEntry,
                            currentResolveResult.ResolvedMember, (textReplacementParams.IdentifierNode.Value.DomResolveResult as IResolvedMember)?.ResolvedMember);
                        // When the tree has no access name for the member, the bare member name is
                        // compared instead.
                        string currentMemberFullName = textReplacementParams.RepoCodeTree.GetMemberAccessFullName(currentMember);
                        if (null == currentMemberFullName)
                        {
                            currentMemberFullName = currentMember.Name;
                        }
                        //Found last reference 
                        if (currentMemberFullName.Equals(entryMemberName, System.StringComparison.Ordinal))
                        {
                            //if one string is the beginning of the other
                            if(replaceText.StartsWith(entryMemberName + "."))
                            {
                                // Example: with replaceText "Folder1.Button" and entryMemberName
                                // "Folder1", the name and its dot (8 characters) are removed,
                                // leaving "Button".
                                replaceText = replaceText.Remove(0, entryMemberName.Length + 1);
                            }
                            break;
                        }

                        // Only the deepest mismatching node sets the text. Because entryMemberName
                        // is relative to the identifier's folder, it already includes the parent
                        // names, which later nodes can only shorten.
                        if(replaceText.Length <= 0)
                        {
                            replaceText = entryMemberName;
                        }

                        replaceStart = currentNodeToVisit;

                        //Check for more valid parent references
                        LinkedListNode<RepoCodeReference> parentReference = currentNodeToVisit.Previous;
                        // Nodes between the current node and the next valid parent are taken into
                        // the replacement. A parent is valid when it is not a folder, or is a
                        // folder containing the current entry, and, if it is an item, its member
                        // carries the item attribute. A parent whose id resolves to no entry also
                        // counts as valid.
                        for (; parentReference != null; parentReference = parentReference.Previous)
                        {
                            bool isValidParent = false;
                            RepositoryEntry parentEntry = textReplacementParams.Repo[parentReference.Value.ReferencedId];
                            if(!(parentEntry is RepositoryFolder) || ((RepositoryFolder)parentEntry).IsParent(currentEntry))
                            {
                                if(parentEntry is RepositoryItem)
                                {
                                    currentResolveResult = parentReference.Value.DomResolveResult as MemberResolveResult;
                                    if (currentResolveResult != null && RepositoryCodeDomUtil.TryGetItemId(currentResolveResult.ResolvedMember, out System.Guid itemId))
                                    {
                                        isValidParent = true;
                                    }
                                }
                                else
                                {
                                    isValidParent = true;
                                }
                            }
                            if (isValidParent)
                            {
                                break;
                            }
                            replaceStart = parentReference;
                        }

                        // Resumes the outer walk at that valid parent, or ends it when no valid
                        // parent was found.
                        currentNodeToVisit = parentReference;
                        continue;
                    }
                }
                currentNodeToVisit = currentNodeToVisit.Previous;
            }
            //We have a valid name to replace with
            if(replaceStart != null && replaceText.Length > 0)
            {
                // The start comes from the expression result of the first replaced node, and the
                // end from the chain's last node.
                startLocation = replaceStart.Value.ExpressionResolveResult.StartLocation;
                // When replaceStart is the chain's first node, its start column moves back by one.
                // The NRefactory Location constructor takes the column first and then the line.
                if (replaceStart.Previous == null)
                {
                    //No preceeding expression, starting on first character
                    startLocation = new ICSharpCode.NRefactory.Location(startLocation.Column - 1, startLocation.Line);
                }
                return new TextReplacement(replaceText, startLocation, textReplacementParams.ReplaceEnd.Value.ExpressionResolveResult.EndLocation);
            }
            return null;
        }

        /// <summary>
        /// Reads the GUID from the first positional argument of the first attribute whose short
        /// type name plus "Attribute" equals attributeName; for example, "RepositoryFolder" +
        /// "Attribute" matches RepositoryFolderAttributeName. Any exception, such as a missing
        /// argument or text that Guid cannot parse, is logged and ends the search, returning false
        /// with Guid.Empty.
        /// </summary>
        private static bool TryGetEntityId(IEntity iEntity, out System.Guid id, string attributeName)
        {
            id = System.Guid.Empty;
            try
            {
                if (null != iEntity)
                {
                    foreach (IAttribute attribute in iEntity.Attributes)
                    {
                        AttributeReturnType attrRetType = attribute.AttributeType as AttributeReturnType;
                        // Attributes whose type is not an AttributeReturnType get an empty name
                        // and never match.
                        string nameInternal = (null != attrRetType ? attrRetType.NameInternal + "Attribute" : string.Empty);
                        if (string.Equals(nameInternal, attributeName, System.StringComparison.Ordinal))
                        {
                            id = new System.Guid(attribute.PositionalArguments[0].ToString());
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ICSharpCode.Core.LoggingService.DebugFormatted("Exception caught: {0}", ex);
            }
            return false;
        }

        /// <summary>
        /// Sorts the image-tagged methods of iClass into two maps by image id: parameterless
        /// getters go into itemImageGetIMembers, the others into itemImageGetWithRectIMembers. A
        /// later method with the same id and kind replaces an earlier one, and cancellation returns
        /// with the maps partly filled.
        /// </summary>
        private static void GetItemImageMethodIMemgers(IClass iClass, RepoIMembers itemImageGetIMembers, RepoIMembers itemImageGetWithRectIMembers, IProgressMonitor monitor)
        {
            foreach (IMethod iMethod in iClass.Methods)
            {
                if (null != monitor)
                {
                    if (monitor.CancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                }
                if (TryGetItemImageId(iMethod, out System.Guid id))
                {
                    if (iMethod.Parameters.Count == 0)
                    {
                        itemImageGetIMembers[id] = iMethod;
                    }
                    else
                    {
                        itemImageGetWithRectIMembers[id] = iMethod;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the direct inner class of iClass whose item info id is itemID. It returns null
        /// on Guid.Empty, on cancellation or when nothing matches, and deeper nested classes are
        /// not searched. Progress grows by 0.1 on entry and by 0.1 for each tagged inner class.
        /// </summary>
        private static IClass GetInfoClassForEntry(IClass iClass, System.Guid itemID, IProgressMonitor monitor)
        {
            if (itemID == System.Guid.Empty)
            {
                return null;
            }
            if (null != monitor)
            {
                if (monitor.CancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                monitor.Progress += .1;
            }
            System.Guid entryId = System.Guid.Empty;
            foreach (IClass innerIClass in iClass.InnerClasses)
            {
                if (null != monitor)
                {
                    if (monitor.CancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                }
                entryId = System.Guid.Empty;
                if (TryGetItemInfoId(innerIClass, out entryId))
                {
                    if (null != monitor)
                    {
                        monitor.Progress += .1;
                    }
                    if (entryId == itemID)
                    {
                        return innerIClass;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks in codeFile's parse information for the class generated for the entry's parent
        /// folder. It returns null when the file has no parse information or has no such class.
        /// </summary>
        private static IClass GetDeclaringClassForEntry(
            RepositoryEntry repoEntry, string codeFile, IProgressMonitor monitor)
        {
            ParseInformation parseInformation = ICSharpCode.SharpDevelop.ParserService.GetParseInformation(codeFile);
            if (null != parseInformation)
            {
                return FindFolderClass(parseInformation.CompilationUnit.Classes, repoEntry.ParentFolder.Id, monitor);
            }
            return null;
        }

        /// <summary>
        /// With an image id, the image getter methods are returned; otherwise the properties for
        /// the entry are returned.
        /// </summary>
        private static System.Collections.Generic.List<IMember> GetMembersForEntry(RepositoryEntry repoEntry, string repoCodeFile, string imageName, string imageId, ICSharpCode.SharpDevelop.Gui.IProgressMonitor monitor)
        {
            System.Collections.Generic.List<IMember> iMembers = new System.Collections.Generic.List<IMember>();
            if (string.IsNullOrEmpty(imageId))
            {
                iMembers = FindMembersForEntry(repoEntry, repoCodeFile, monitor);
            }
            else
            {
                iMembers = FindImageMembersForID(repoEntry, new System.Guid(imageId), repoCodeFile, monitor);
            }
            return iMembers;
        }
  
        /// <summary>
        /// Searches depth-first: each class is checked before its inner classes, and a match among
        /// the inner classes wins over later siblings. Every call, including each recursive one,
        /// adds 0.1 to progress.
        /// </summary>
        private static IClass FindFolderClass(IList<IClass> classes, System.Guid folderID, IProgressMonitor monitor)
        {
            if (null != monitor)
            {
                monitor.Progress += .1;
            }

            System.Guid classId;
            foreach (IClass iClass in classes)
            {
                if (null != monitor)
                {
                    if (monitor.CancellationToken.IsCancellationRequested)
                    {
                        return null;
                    }
                }
                classId = System.Guid.Empty;
                if (TryGetRepoFolderID(iClass, out classId))
                {
                    if (classId == folderID)
                        return iClass;
                }
                if (iClass.InnerClasses.Count > 0)
                {
                    IClass innerClass = FindFolderClass(iClass.InnerClasses, folderID, monitor);
                    if (innerClass != null)
                        return innerClass;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the access text that should reach currentEntry from the chain's identifier. The
        /// base is the entry's full name relative to the identifier's folder. It is the identifier
        /// member's own name instead when the current node stands for the identifier's entry and
        /// that member is known. A suffix then follows, chosen by the kind of resolvedMember.
        /// </summary>
        private static string GetEntryMemberCorrectedFullName(
            string imageName, RepositoryEntry currentEntry, RepositoryEntry identifierEntry, IMember resolvedMember,
            IMember identifierMember)
        {
            System.Guid tmpId;

            StringBuilder fullName = new StringBuilder();

            if(identifierEntry != currentEntry || identifierMember == null)
            {
                //identifier is only a part of name so whole entry must be used
                fullName.Append(currentEntry.GetFullName(identifierEntry.GetParentFolderOrSelf()));
            }
            else
            {
                fullName.Append(identifierMember.Name);
            }

            // Self members are matched case-insensitively, but a folder keeps the member's own
            // spelling, for example ".Self". For an item, only SelfInfo adds "Info", and Self adds
            // nothing.
            if(resolvedMember.Name.Equals("self", System.StringComparison.OrdinalIgnoreCase)
                 || resolvedMember.Name.Equals("selfinfo", System.StringComparison.OrdinalIgnoreCase))
            {
                if(currentEntry is RepositoryFolder)
                {
                    fullName.AppendFormat(".{0}", resolvedMember.Name);
                }
                else if(resolvedMember.Name.Equals("selfinfo", System.StringComparison.OrdinalIgnoreCase))
                {
                    fullName.Append("Info");
                }
            }
            else if (RepositoryCodeDomUtil.TryGetItemInfoId(resolvedMember, out tmpId))
            {
                // A member tagged as item info is reached as ".SelfInfo" on a folder, and as the
                // entry name plus "Info" otherwise.
                if (currentEntry is RepositoryFolder)
                {
                    fullName.Append(".SelfInfo");
                }
                else
                {
                    fullName.Append("Info");
                }
            }
            else if (imageName != null && RepositoryCodeDomUtil.TryGetItemImageId(resolvedMember, out tmpId))
            {
                // With image name "Screenshot1", an image of another entry appends
                // "Info.GetScreenshot1", while the identifier's own entry appends
                // ".GetScreenshot1".
                if(identifierEntry != currentEntry)
                {
                    fullName.AppendFormat("Info.Get{0}", imageName);
                }
                else
                {
                    fullName.AppendFormat(".Get{0}", imageName);
                }
            }
            else if(currentEntry is RepositoryFolder && RepositoryCodeDomUtil.TryGetItemId(resolvedMember, out tmpId))
            {
                //Folder items have the member "Self"
                fullName.Append(".Self");
            }
                    
            return fullName.ToString();
        }

        /// <summary>
        /// Adds to foundIMembers the properties of iClass tagged with repoEntry's id, but only when
        /// iClass itself carries a folder attribute. A folder entry matches at most one
        /// folder-tagged property. An item entry matches at most one item-tagged and one
        /// info-tagged property, in declaration order.
        /// </summary>
        private static void FindMemberForID(
            IClass iClass, RepositoryEntry repoEntry, List<IMember> foundIMembers, IProgressMonitor monitor)
        {
            System.Guid entryId = repoEntry.Id;
            bool isFolder = repoEntry is RepositoryFolder;
            // An empty id matches nothing, so the search returns at once.
            if (System.Guid.Empty == entryId)
            {
                return;
            }
            if (null != monitor)
            {
                if (monitor.CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                monitor.Progress += .1;
            }
            System.Guid itemId = System.Guid.Empty;
            // Here itemId only tests that the class has a folder attribute; its value is not
            // compared.
            if (RepositoryCodeDomUtil.TryGetRepoFolderID(iClass, out itemId))
            {
                bool foundIMember = false;
                bool foundFolder = false, foundItem = false, foundInfo = false;
                foreach (IProperty iProperty in iClass.Properties)
                {
                    if (null != monitor)
                    {
                        if (monitor.CancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                    }
                    itemId = System.Guid.Empty;
                    /**
                     * Start with the most likely fit for the repo entries.
                     * If a test for a certain type is sucessfull, skip later tests
                     */
                    if (isFolder && !foundFolder && RepositoryCodeDomUtil.TryGetRepoFolderID(iProperty, out itemId) && itemId == entryId)
                    {
                        foundFolder = true;
                    }
                    else if (!isFolder && !foundItem && RepositoryCodeDomUtil.TryGetItemId(iProperty, out itemId) && itemId == entryId)
                    {
                        foundItem = true;
                    }
                    else if (!isFolder && !foundInfo && RepositoryCodeDomUtil.TryGetItemInfoId(iProperty, out itemId) && itemId == entryId)
                    {
                        foundInfo = true;
                    }
                    else
                    {
                        continue;
                    }
                    foundIMember = true;
                    foundIMembers.Add(iProperty);
                }
                // Progress grows once more only when at least one property matched.
                if (foundIMember && null != monitor)
                {
                    monitor.Progress += .1;
                }
            }
        }

        /// <summary>
        /// Compares each folder and item with its node in the cached member tree and returns the
        /// ids whose generated names or places no longer agree. Entries without a node in the tree
        /// are skipped. Folders are handled first so that items can inherit a parent's change.
        /// </summary>
        private static HashSet<System.Guid> GetIdsToUpdate(ElementRepository repo, RepositoryMemberTree repoCodeTree)
        {
            var updateIds = new HashSet<System.Guid>();
            foreach (RepositoryFolder currentFolder in repo.AllFolders)
            {
                if (repoCodeTree.EntryNodeLookUp.TryGetValue(currentFolder.Id, out RepoEntryNode entryNode))
                {
                    if (!updateIds.Contains(currentFolder.Id))
                    {
                        // A folder inherits a change only when its parent was added earlier in
                        // this loop, so this depends on the order of repo.AllFolders.
                        if (updateIds.Contains(currentFolder.ParentFolder.Id))
                        {
                            updateIds.Add(currentFolder.Id); //A parent folder has been changed
                        }
                        else if (!entryNode.AccessProperty.Name.Equals(currentFolder.Name, System.StringComparison.Ordinal) ||
                            entryNode.Parent.EntryId != (currentFolder.ParentFolder.Id)) //Has a folder been renamed or moved
                        {
                            updateIds.Add(currentFolder.Id);
                        }
                    }
                }
            }
            foreach (RepositoryItem currentItem in repo.AllItems)
            {
                if (repoCodeTree.EntryNodeLookUp.TryGetValue(currentItem.Id, out RepoEntryNode entryNode))
                {
                    // An item is marked when its parent folder is in updateIds or when the
                    // parent's id differs from the node's EntryId.
                    if (!updateIds.Contains(currentItem.Id))
                    {
                        // Has a parent folder been changed, moved or renamed?
                        if (updateIds.Contains(currentItem.ParentFolder.Id) ||
                           currentItem.ParentFolder.Id != entryNode.EntryId)
                        {
                            updateIds.Add(currentItem.Id);
                        }
                        else
                        {
                            //Has the item been renamed
                            bool itemNameChanged = true;
                            // The item counts as renamed unless one of the node's members for this
                            // id has exactly the item's name.
                            foreach (IMember accessMember in entryNode.GetMembers(currentItem.Id))
                            {
                                if (accessMember.Name.Equals(currentItem.Name, System.StringComparison.Ordinal))
                                {
                                    itemNameChanged = false;
                                    break;
                                }
                            }
                            if (!itemNameChanged)
                            {
                                //Has any image been renamed?
                                foreach (KeyValuePair<string, CompressedImage> imagePair in currentItem.Images)
                                {
                                    // Each image getter is expected to be named "Get" plus the
                                    // image key; for example, key "Screenshot1" expects
                                    // "GetScreenshot1". A mismatch adds the image id and marks the
                                    // item, and the break leaves only this image's member loop.
                                    System.Guid imgID = new System.Guid(imagePair.Value.Guid);
                                    foreach (IMember tmpIMember in repoCodeTree.GetMembers(imgID))
                                    {
                                        if (!tmpIMember.Name.Equals("Get" + imagePair.Key, System.StringComparison.Ordinal))
                                        {
                                            updateIds.Add(imgID);
                                            // Set itemNameChanged = true so that the item is added to updateIDs
                                            itemNameChanged = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            //Has the item been renamed or has an image been renamed?
                            if (itemNameChanged)
                            {
                                updateIds.Add(currentItem.Id);
                            }
                        }
                    }
                }
            }
            return updateIds;
        }

        /// <summary>
        /// Builds, for each non-primary code file that references repositoryCodeFile, the list of
        /// access chains to rewrite. The sorted references are cut into chains, each starting at an
        /// IdentifierExpression. A chain is kept only if one of its later references points to an
        /// id in updateIds. No files are read when updateIds is empty.
        /// </summary>
        private static Dictionary<string, List<LinkedList<RepoCodeReference>>> BuildFullReferenceResults(string repositoryCodeFile, HashSet<System.Guid> updateIds)
        {
            var resolveResults = new Dictionary<string, List<LinkedList<RepoCodeReference>>>();
            if (updateIds.Count > 0)
            {
                foreach (ICSharpCode.SharpDevelop.Project.FileProjectItem fpi in FpiUtil.FindAllNonPrimaryCodeFiles())
                {
                    List<RepoCodeReference> currentList;
                    if (RepoEntryCodeReferencesCache.FindReferences(fpi.FileName, repositoryCodeFile, out currentList).Count > 0)
                    {
                        List<LinkedList<RepoCodeReference>> identifierExpressions = new List<LinkedList<RepoCodeReference>>();
                        // The file gets an entry as soon as it has references, even if none of its
                        // chains is kept.
                        resolveResults[fpi.FileName] = identifierExpressions;
                        currentList.Sort();
                        List<RepoCodeReference>.Enumerator refIter = currentList.GetEnumerator();
                        // References that come before the first identifier collect in this initial
                        // list.
                        LinkedList<RepoCodeReference> currentLinkedList = new LinkedList<RepoCodeReference>();
                        bool addList = false;
                        while (refIter.MoveNext())
                        {
                            RepoCodeReference currentRef = refIter.Current;
                            if (currentRef.ExpressionResolveResult is IdentifierExpression)
                            {
                                //Only add a list that contains a reference to a changed id
                                if (addList)
                                {
                                    identifierExpressions.Add(currentLinkedList);
                                }
                                addList = false;
                                currentLinkedList = new LinkedList<RepoCodeReference>();
                                currentLinkedList.AddFirst(currentRef);
                                continue;
                            }
                            if (currentLinkedList != null)
                            {
                                // The identifier's own id does not count toward keeping the chain;
                                // only the references after it do.
                                if (updateIds.Contains(currentRef.ReferencedId))
                                {
                                    addList = true;
                                }
                                currentLinkedList.AddLast(currentRef);
                            }
                        }
                        // The final chain has no following identifier to add it, so it is added
                        // here.
                        if (addList)
                        {
                            identifierExpressions.Add(currentLinkedList);
                        }
                    }
                }
            }
            return resolveResults;
        }
    }
}
