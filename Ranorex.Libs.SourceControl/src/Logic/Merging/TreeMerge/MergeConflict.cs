using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Describes a node merge conflict.
    /// </summary>
    public class MergeConflict<T>
    {
        /// <summary>
        /// Well-known conflict resolver which implements <see cref="ConflictResolution.TakeLeft"/>, if possible.
        /// </summary>
        public static readonly MergeConflictResolverDelegate<T> AutoPreferLeftResolver = mc =>
        {
            // Preference order is TakeLeft, then the delete-favouring resolution for
            // delete/modify, then for delete/move, so the left side's deletion wins when there is
            // no plain left choice.
            var a = mc.AllowedResolutions;
            if (a.Contains(ConflictResolution.TakeLeft)) return ConflictResolution.TakeLeft;
            if (a.Contains(ConflictResolution.DeleteModifyPreferDelete)) return ConflictResolution.DeleteModifyPreferDelete;
            if (a.Contains(ConflictResolution.DeleteMovePreferDelete)) return ConflictResolution.DeleteMovePreferDelete;
            // Fallback to the first allowed resolution; First() throws if AllowedResolutions is
            // empty, so every conflict must offer at least one resolution.
            return mc.AllowedResolutions.First();
        };

        /// <summary>
        /// Well-known conflict resolver which implements <see cref="ConflictResolution.TakeRight"/>, if possible.
        /// </summary>
        public static readonly MergeConflictResolverDelegate<T> AutoPreferRightResolver = mc =>
        {
            // Mirror of the left resolver: TakeRight, then keep the modification, then keep the
            // move, so the surviving change wins over a deletion.
            var a = mc.AllowedResolutions;
            if (a.Contains(ConflictResolution.TakeRight)) return ConflictResolution.TakeRight;
            if (a.Contains(ConflictResolution.DeleteModifyPreferModify)) return ConflictResolution.DeleteModifyPreferModify;
            if (a.Contains(ConflictResolution.DeleteMovePreferMove)) return ConflictResolution.DeleteMovePreferMove;
            // Same fallback as the left resolver; an empty AllowedResolutions array throws here.
            return mc.AllowedResolutions.First();
        };

        /// <summary>
        /// Type of conflict.
        /// </summary>
        public ConflictType Type { get; internal set; }

        /// <summary>
        /// Related diff item.
        /// </summary>
        public DiffItem<T> RelatedDiffItem { get; set; }

        /// <summary>
        /// Optional: when <see cref="RelatedDiffItem"/> is null and <see cref="Type"/> is <see cref="ConflictType.AttributeModifyModify"/>: related attribute item.
        /// </summary>
        public AttributeMergeConflict RelatedAttribute { get; set; }

        /// <summary>
        /// List of allowed resolutions.
        /// </summary>
        public ConflictResolution[] AllowedResolutions { get; internal set; }

        /// <summary>
        /// Related node in the base tree.
        /// </summary>
        public Node<T> RelatedBaseNode { get; set; }

        /// <summary>
        /// Related node in the left tree.
        /// </summary>
        public Node<T> RelatedLeftNode { get; set; }

        /// <summary>
        /// Related node in the right tree.
        /// </summary>
        public Node<T> RelatedRightNode { get; set; }

        /// <summary>
        /// Information about the progress of the merge.
        /// </summary>
        public MergeProgress Progress { get; internal set; }

        /// <inheritdoc />
        public override string ToString() => $"(MergeConflict type:{Type} diff:{RelatedDiffItem?.Change})"
            + " res:" + string.Join(", ", AllowedResolutions.Select(r => r.ToString()).ToArray()); 
    }

    /// <summary>
    /// Progress and statistics of the current merge.
    /// </summary>
    public class MergeProgress
    {
        /// <summary>
        /// The total number of entries to merge (excluding conflicting entries)
        /// </summary>
        public int TotalItemCount { get; internal set; }

        /// <summary>
        /// Index of the conflicting entry in the merge.
        /// </summary>
        public int CurrentItemIndex { get; internal set; }

        /// <summary>
        /// The total number of conflicts in the merge.
        /// </summary>
        public int TotalConflictCount { get; internal set; }
    }

    /// <summary>
    /// Describes a single attribute merge conflict.
    /// </summary>
    public class AttributeMergeConflict
    {
        /// <summary>
        /// Name of the attribute.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Original value of the attribute.
        /// </summary>
        public string OriginalValue { get; internal set; }

        /// <summary>
        /// Modified value of the attribute.
        /// </summary>
        public string ChangedValue { get; internal set; }

        /// <summary>
        /// Value of the conflicting operation of the attribute.
        /// </summary>
        public string TargetValue { get; internal set; }

        /// <summary>
        /// Resolved value of the conflict.
        /// </summary>
        public string ResolvedValue { get; set; }
    }
}
