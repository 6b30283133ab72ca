using System.Collections.Generic;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Each name pairs the change on one side with the change on the other; mirrored pairs such as
    /// ModifyDelete and DeleteModify are separate values, so the order of the two sides matters.
    /// </summary>
    public enum ConflictType
    {
        AddAdd,
        AddDelete,
        ModifyDelete,
        DeleteModify,
        DeleteMove,
        MoveDelete,
        MoveMove,
        ReplaceDelete,
        ReplaceModify,
        AttributeModifyModify
    }
    

    /// <summary>
    /// The answer a MergeConflictResolverDelegate gives for one conflict. Members take implicit
    /// values from zero, so inserting one renumbers all that follow.
    /// </summary>
    public enum ConflictResolution
    {
        /// <summary>
        /// Being the first member, TakeBase is what an unset ConflictResolution holds.
        /// </summary>
        TakeBase,
        TakeLeft,
        TakeRight,
        TakeResolved,
        IgnoreAddDelete,
        IgnoreModifyDelete,
        IgnoreMoveDelete,
        IgnoreReplaceDelete,
        IgnoreMoveDeleteAndDeleteSource,
        DeleteModifyPreferDelete,
        DeleteModifyPreferModify,
        DeleteMovePreferDelete,
        DeleteMovePreferMove,

        /// <summary>
        /// fail the operation, and quit.
        /// </summary>
        Fail,
        /// <summary>
        /// just move on, probably ignoring the conflict
        /// In many cases, the automatic resolution is a stop-gap that can be
        /// ignored.  For instance, an "add/add" conflict where the two sides
        /// are identical.
        /// </summary>
        Continue,
        /// <summary>
        /// The caller is uncertain which option is appropriate.
        /// </summary>
        NotNeeded
    }


    /// <summary>
    /// Lets the merge read any node type T; children, attributes, names and identities come only
    /// through these calls.
    /// </summary>
    public interface ITreeMapper<T>
    {
        ICollection<T> GetChildren(T parent);

        /// <summary>
        /// return all XML attributes for the node.
        /// </summary>
        IReadOnlyDictionary<string, string> GetAttributes(T node);

        /// <summary>
        /// Returns a string which is used to identify nodes during the Diff step.
        ///
        /// The Diff step iterates over both source trees looking for equivalent
        /// paths.  Equivalent nodes are given matching identity values.
        /// </summary>
        string GetName(T node);

        string GetIdentity(T node);

        /// <summary>
        /// identity of the entity to which the node belongs (i.e. the node with
        /// the scope note is a container).
        /// </summary>
        string GetScopeId(T node);

        bool IsNodeContentOpaque(T node);

        /// <summary>
        /// Returns an enum indicating how to deal with the order of children of
        /// the given node.
        ///
        /// Nodes may be ordered strictly (in which case moves generate conflicts),
        /// using a best-effort strategy (in which added, deleted and moved nodes
        /// are integrated), or not ordered (no integration of node order occurs).
        /// </summary>
        NodeChildOrdering GetChildOrdering(T node);
    }

    public interface ITreeFormatter<T>
    {
        /// <summary>
        /// Print a human readable representation of the given node.
        /// </summary>
        string GetDisplayLabel(Node<T> node);
    }

    /// <summary>
    /// Writes the merged tree back out, the output counterpart of ITreeMapper.
    /// </summary>
    public interface ITreeRenderer<T>
    {
        /// <summary>
        /// Output Xml files uncondensed, for easier reading.  Makes diffs more sensible.
    /// This also sacrifices storage efficiency.
        /// </summary>
        bool WithCompactXmlFormatting { get; }

        /// <param name="isDocumentRoot">True for the outermost tag, such as CSPROJ.  There should be only one such tag in a given document.</param>
        T CreateNode(string name, IReadOnlyDictionary<string, string> attributes, T parent, bool isDocumentRoot);

        void AppendChildNode(T parent, T child);
    }
    
    /// <summary>
    /// Mergeconflict
    /// </summary>
    public delegate ConflictResolution MergeConflictResolverDelegate<T>(MergeConflict<T> conflict);

    /// <summary>
    /// Whether children of a given node are ordered, unordered, or should be
    /// handled according to a best-effort strategy.
    /// </summary>
    public enum NodeChildOrdering
    {
        /// <summary>
        /// First member, so an unset NodeChildOrdering means BestEffort.
        /// </summary>
        BestEffort,
        Strict,
        None
    }
    
    /// <summary>
    /// A change can be one of:
    /// Change:
    ///   The contents of base nad side1 and side2 have changed, at a given
    ///   relative path.
    ///
    /// Delete:
    ///   One side of the three way merge was equal with base, i.e. the node is
    ///   believed unmodified.  The other side deleted the node.
    ///
    /// Add:
    ///   The node did not exist in base, but exists in one of the other sides.
    ///
    /// Replace:
    ///   The node was changed in "both" sides of the merge, however the sides
    ///   have incompatible types (for instance, base and side1 are directories
    ///   but side2 is a file).
    ///
    /// Move:
    ///   The node was renamed (or moved) in one side of the merge, and either
    ///   left unmodified in the other side.
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// First member, so an unset ChangeType reads as Added.
        /// </summary>
        Added,
        Deleted,
        Modified,
        Moved,
        Replaced
    };
}
