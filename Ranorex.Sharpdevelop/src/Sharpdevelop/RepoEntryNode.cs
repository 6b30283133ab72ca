/*
 * Builds one node of a tree that mirrors a repository code file. Each node wraps a folder class
 * and records its attributed properties and the image methods of its attributed inner classes. For
 * each folder-typed property it creates a child node, recursing down the file. Every node writes
 * into the shared lookups of its RepositoryMemberTree owner (entity to id, id to node, name to
 * ids, used names) as well as its own id and name maps. A node registers itself with the owner
 * before Initialize runs, so a child's constructor already sees its parent as taken.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Provides the means to build a tree of repository nodes from a given repository source file.
    /// </summary>
    internal class RepoEntryNode
    {
        private readonly RepositoryMemberTree owner;
        private readonly Guid entryId;
        private readonly RepoEntryNode parent;
        private readonly IClass folder;
        /// <summary>
        /// Created only for valid nodes, so it stays null when IsValid is false.
        /// </summary>
        private readonly Dictionary<Guid, List<IMember>> memberByIdLookup;
        private readonly Dictionary<string, List<IMember>> memberByNameLookup = new Dictionary<string, List<IMember>>(StringComparer.Ordinal);

        internal RepoEntryNode(RepositoryMemberTree owner, RepoEntryNode parent, IClass folder, IMember accessProperty)
        {
            // The chain short-circuits, so entryId keeps Guid.Empty when an earlier test fails.
            // The first node registered for a folder class or id wins, and any later node for the
            // same class or id is invalid.
            IsValid = owner != null && folder != null && accessProperty != null
            && !owner.EntityIdLookUp.ContainsKey(folder) 
            && RepositoryCodeDomUtil.TryGetRepoFolderID(folder, out entryId)
            && !owner.EntryNodeLookUp.ContainsKey(entryId);

            this.owner = owner;
            this.parent = parent;
            this.folder = folder;
            AccessProperty = accessProperty;
            Children = new List<RepoEntryNode>();

            if (IsValid)
            {
                owner.NamesUsedInTree.Add(folder.Name);
                owner.NamesUsedInTree.Add(folder.FullyQualifiedName);

                // Recording the folder before Initialize means a property typed as this same
                // folder class yields an invalid child instead of endless recursion.
                owner.EntityIdLookUp[folder] = entryId;
                owner.EntryNodeLookUp[entryId] = this;
                memberByIdLookup = new Dictionary<Guid, List<IMember>>(folder.Properties.Count);
                Initialize(); // should be after lookups prepared
            }
            else
            {
                // Invalid nodes are only logged. When created in Initialize they are still added
                // to the parent's Children.
                LoggingService.ErrorFormatted("RepoEntryNode is invalid\n\towner: [{0}]\n\tparent: [{1}]\n\tfolder: [{2}]\n\taccessProperty: [{3}]",
                    owner ?? (object) "null",
                    parent ?? (object) "null",
                    folder ?? (object) "null",
                    accessProperty ?? (object) "null");
            }
        }

        public IMember AccessProperty { get; private set; }

        public IClass Folder
        {
            get { return folder; }
        }

        public Dictionary<Guid, List<IMember>> MemberByIdLookup
        {
            get { return memberByIdLookup; }
        }

        public Dictionary<string, List<IMember>> MemberByNameLookup
        {
            get { return memberByNameLookup; }
        }

        public RepoEntryNode Parent
        {
            get { return parent; }
        }

        internal bool IsRoot
        {
            get { return parent == null; }
        }

        internal Guid EntryId
        {
            get { return entryId; }
        }

        internal bool IsValid { get; private set; }

        private List<RepoEntryNode> Children { get; set; }

        public override string ToString()
        {
            return string.Format("{0} : Repository Folder: [{1}]", base.ToString(), folder ?? (object) "null");
        }

        internal void Initialize()
        {
            string attribName;
            // This local hides the entryId field, so the loops below read attribute ids without
            // changing the node's own id.
            Guid entryId;

            foreach (IProperty p in folder.Properties)
            {
                RepositoryMemberTree.GetAttributeIdAndName(p, out attribName, out entryId);

                 if (attribName != null && entryId != Guid.Empty)
                 {
                     if (attribName == RepositoryCodeDomUtil.RepositoryFolderAttributeName)
                     {
                         // False leaves EntryNodeLookUp untouched. The child's constructor rejects
                         // an id already in that map, so mapping it here would make the child
                         // invalid. The child maps the id to itself instead.
                         AddMember(p, entryId, false);

                         // A folder property carrying the root folder id is kept as a member but
                         // gets no child node.
                         if (entryId != owner.RootFolderId)
                             Children.Add(new RepoEntryNode(owner, this, p.ReturnType.GetUnderlyingClass(), p));
                     }
                     else
                     {
                         AddMember(p, entryId, true);
                     }
                 }
            }

            foreach (IClass c in folder.InnerClasses)
            {
                RepositoryMemberTree.GetAttributeIdAndName(c, out attribName, out entryId);

                // Item-info inner classes are registered under their own id but point at this
                // node. Only their non-constructor methods with an image attribute and a non-empty
                // id become members.
                if (attribName == RepositoryCodeDomUtil.RepositoryItemInfoAttributeName)
                {
                    owner.NamesUsedInTree.Add(c.Name);
                    owner.NamesUsedInTree.Add(c.FullyQualifiedName);

                    owner.EntityIdLookUp[c] = entryId;
                    owner.EntryNodeLookUp[entryId] = this;

                    foreach (IMethod m in c.Methods)
                    {
                        if (!m.IsConstructor)
                        {
                            RepositoryMemberTree.GetAttributeIdAndName(m, out attribName, out entryId);

                            if (attribName != null && attribName == RepositoryCodeDomUtil.RepositoryImageAttributeName && entryId != Guid.Empty)
                            {
                                AddMember(m, entryId, true);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A hit returns the stored list itself, so changes made by the caller alter the lookup. A
        /// miss returns a fresh empty list, never null.
        /// </summary>
        internal List<IMember> GetMembers(Guid id)
        {
            List<IMember> members;
            if (memberByIdLookup.TryGetValue(id, out members))
            {
                return members;
            }
            return new List<IMember>();
        }

        /// <summary>
        /// Updates four maps for one member: this node's id and name maps, the owner's name-to-ids
        /// map and its entity-to-id map. Example: properties named Button with ids A and B in two
        /// folders leave the owner's list for "Button" as [A, B], while each node's name map holds
        /// only its own Button.
        /// </summary>
        private void AddMember(IMember m, Guid id, bool useThisNodeForIdLookUp)
        {
            List<IMember> idFound;

            if (!memberByIdLookup.TryGetValue(id, out idFound))
            {
                memberByIdLookup[id] = idFound = new List<IMember>();
            }

            List<IMember> nameFound;

            if (!memberByNameLookup.TryGetValue(m.Name, out nameFound))
            {
                memberByNameLookup[m.Name] = nameFound = new List<IMember>();
            }

            if (useThisNodeForIdLookUp)
            {
                owner.EntryNodeLookUp[id] = this;
            }

            List<Guid> idList;
            if (!owner.EntryMemberNameIdLookup.TryGetValue(m.Name, out idList))
            {
                owner.EntryMemberNameIdLookup[m.Name] = idList = new List<Guid>();
            }

            owner.EntityIdLookUp[m] = id;
            idList.Add(id);
            idFound.Add(m);
            nameFound.Add(m);
            owner.NamesUsedInTree.Add(m.Name);
        }

    }
}
