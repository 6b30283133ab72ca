/*
 * Reads the parse information of one repository code file and builds a tree of RepoEntryNode
 * objects from its first class. The nodes fill the lookups held here: entity to entry id, id to
 * node, member name to ids, and the names in use. Initialize must run before any lookup method,
 * because it clears these maps and builds the nodes that fill them. The lookup methods then
 * translate between entry ids, code members and dotted access names.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Builds lookups between the members of a repository code file and the repository entry ids.
    /// </summary>
    internal class RepositoryMemberTree
    {
        /// <summary>
        /// Stays null when the file has no parse information or no classes, and then Initialize
        /// builds no tree.
        /// </summary>
        private readonly IClass rootClass;

        private readonly Dictionary<IEntity, Guid> entityIdLookUp = new Dictionary<IEntity, Guid>();
        /// <summary>
        /// Initialize does not clear this set, so names from earlier builds remain.
        /// </summary>
        private readonly HashSet<string> namesUsedInTree = new HashSet<string>(StringComparer.Ordinal);
        private readonly Dictionary<Guid, RepoEntryNode> entryNodeLookUp = new Dictionary<Guid, RepoEntryNode>();
        private readonly Dictionary<string, List<Guid>> entryMemberNameIdLookup = new Dictionary<string, List<Guid>>(StringComparer.Ordinal);
        
        public FileProjectItem CodeFileProjectItem { get; private set; }

        public HashSet<string> NamesUsedInTree
        {
            get { return namesUsedInTree; }
        }

        internal Dictionary<IEntity, Guid> EntityIdLookUp
        {
            get { return entityIdLookUp; }
        }

        internal Dictionary<string, List<Guid>> EntryMemberNameIdLookup
        {
            get { return entryMemberNameIdLookup; }
        }

        internal Dictionary<Guid, RepoEntryNode> EntryNodeLookUp
        {
            get { return entryNodeLookUp; }
        }

        internal RepoEntryNode Root { get; private set; }
        
        /// <summary>
        /// RepoEntryNode compares folder property ids against this value and builds no child node
        /// for one that matches.
        /// </summary>
        internal Guid RootFolderId { get; set; }

        internal RepositoryMemberTree(string repoCodeFile)
        {
            CodeFileProjectItem = ProjectService.FindFile(repoCodeFile);

            ParseInformation parseInformation = ParserService.GetParseInformation(repoCodeFile);

            if (parseInformation != null)
            {
                ICompilationUnit compilUnit = parseInformation.CompilationUnit;

                if (compilUnit != null && compilUnit.Classes.Count > 0)
                {
                    rootClass = compilUnit.Classes[0];
                }
                else
                {
                    LoggingService.ErrorFormatted("RepositoryMemberTree: The compilation unit is invalid.\n\t Filename : {0}", repoCodeFile);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0} : Repository Root Class: [{1}]", base.ToString(), rootClass ?? (object) "null");
        }

        /// <summary>
        /// Returns the member access full name of the first code member found for the repository entry id.
        /// </summary>
        /// <param name="member">Id of the repository entry.</param>
        /// <returns>The member access full name, or null if no member was found.</returns>
        public string GetPrimaryMemberFullName(Guid member)
        {
            // The first member is the one added first while the tree was built.
            List<IMember> members = GetMembers(member);

            if (members.Count > 0)
            {
                return GetMemberAccessFullName(members[0]);
            }

            return null;
        }

        /// <summary>
        /// Builds and returns the member access full name.
        /// </summary>
        public string GetMemberAccessFullName(IEntity member)
        {
            // Climbs from the member toward the root, prepending one name per step. A folder
            // property maps to its own node, whose AccessProperty is that property, so the climb
            // moves on to the parent node's access property. An item member maps to the node that
            // holds it, so the climb moves to that node's access property. The root's name is
            // never included. Example: item Button in folder property MyApp under the root gives
            // "Button", then "MyApp.Button", and stops because MyApp's parent is the root. The
            // result is null when the member is not in entityIdLookUp.
            string accessName = null;

            //start with the member and get the access names
            Guid entryId;

            while (entityIdLookUp.TryGetValue(member, out entryId))
            {
                RepoEntryNode entry = entryNodeLookUp[entryId];

                accessName = member.Name + (accessName != null ? "." + accessName : "");

                if (entry.AccessProperty == member || entry.IsRoot)
                {
                    if (entry.Parent != null && !entry.Parent.IsRoot)
                    {
                        member = entry.Parent.AccessProperty;
                    }
                    else
                    {
                        break; //done
                    }
                }
                else
                {
                    // The member's declaring type must carry this node's id. If it does not, the
                    // loop ends with the name built so far.
                    Guid methodEntryId = entityIdLookUp[member.DeclaringType];

                    if (entry.EntryId != methodEntryId)
                    {
                        break; // should not happen
                    }

                    member = entry.AccessProperty;
                }
            }

            return accessName;
        }

        /// <summary>
        /// Gets the member level attribute name and repository guid (if it exists)
        /// </summary>
        internal static void GetAttributeIdAndName(IEntity entity, out string attribName, out Guid propEntryId)
        {
            // Only the first attribute is read, and its type name gets an "Attribute" suffix. An
            // id is parsed only when the attribute has exactly one positional argument, so
            // attribName can be set while propEntryId stays Guid.Empty. A value that fails Guid
            // parsing resets both outputs and logs a warning.
            attribName = null;
            propEntryId = Guid.Empty;

            if (entity.Attributes.Count > 0)
            {
                IAttribute attrib = entity.Attributes[0];
                var retType = attrib.AttributeType as AttributeReturnType;
                attribName = retType != null ? retType.NameInternal + "Attribute" : null;

                try
                {
                    if (attribName != null && attrib.PositionalArguments.Count == 1)
                    {
                        propEntryId = new Guid(attrib.PositionalArguments[0].ToString());
                    }
                }
                catch (Exception ex)
                {
                    attribName = null;
                    propEntryId = Guid.Empty;
                    LoggingService.WarnFormatted("RepositoryMemberTree.GetAttributeIdAndName() - {0}", ex);
                }
            }
        }

        internal void Initialize()
        {
            // Clearing first lets repeated calls rebuild from scratch. The root node has no parent
            // and uses the class's first property as its access property.
            Root = null;
            RootFolderId = Guid.Empty;
            entryNodeLookUp.Clear();
            entryMemberNameIdLookup.Clear();
            entityIdLookUp.Clear();

            Guid rootFolderId;

            if (rootClass != null && RepositoryCodeDomUtil.TryGetRepoFolderID(rootClass, out rootFolderId))
            {
                RootFolderId = rootFolderId;
                Root = new RepoEntryNode(this, null, rootClass, rootClass.Properties[0]);
            }
        }

        internal List<Guid> GetEntryIdsByName(string memberName)
        {
            List<Guid> idList;

            if (!EntryMemberNameIdLookup.TryGetValue(memberName, out idList))
            {
                // Unknown names get a new empty list; known names return the stored list itself.
                return new List<Guid>();
            }

            return idList;
        }

        internal List<IMember> GetMembers(Guid id)
        {
            RepoEntryNode node;

            // The id-to-node map finds the node that holds the id, and that node's own id map
            // supplies the members.
            if (EntryNodeLookUp.TryGetValue(id, out node))
            {
                return node.GetMembers(id);
            }

            return new List<IMember>();
        }

        internal Guid GetEntryId(IEntity entity)
        {
            Guid entryId;
            // An unknown entity yields Guid.Empty.
            entityIdLookUp.TryGetValue(entity, out entryId);
            return entryId;
        }

    }
}
