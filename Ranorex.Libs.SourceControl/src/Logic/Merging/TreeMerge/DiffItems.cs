/*
 * Diff items record a single change found by a tree diff and replay it onto a target tree during a
 * three-way merge. Each item's Apply first finds its node in the target by identity. An
 * unambiguous change is applied directly and returns NotNeeded. When the target has diverged,
 * Apply builds a MergeConflict, obtains a resolution through InvokeResolver, and then either acts
 * on that resolution or throws UnresolvedMergeConflictException. IndexHelper turns the target
 * indices of an item's neighbouring siblings into an insertion position. An add-add conflict
 * resolved as TakeLeft is completed by applying the attribute diff and a MovedDiffItem onto the
 * target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// A node that exists in the source (left) tree, together with the siblings around it there,
    /// which are used to place it in the target.
    /// </summary>
    public class AddedDiffItem<T> : DiffItem<T>
    {
        public AddedDiffItem() : base(ChangeType.Added)
        {
        }

        public Node<T> Added { get; internal set; }

        /// <summary>
        /// The sibling the added node was placed before; its index in the target parent is passed
        /// to IndexHelper as followIndex.
        /// </summary>
        public Node<T> AddedBefore { get; internal set; }

        /// <summary>
        /// The sibling the added node was placed after; its index in the target parent is passed to
        /// IndexHelper as precIndex.
        /// </summary>
        public Node<T> AddedAfter { get; internal set; }

        public override Node<T> RelatedNode => this.Added;

        public override ConflictResolution Apply(
            Tree<T> target,
            MergeConflictResolverDelegate<T> resolverDelegate,
            MergeProgress progress,
            ConflictResolution defaultResolution
            )
        {
            // A null result means the target has no node with this identity, so the item is a
            // plain insertion unless the parent is also missing.
            var targetNode = target.FindNodeByIdentity(this.Added.Identity);

            if (targetNode == null)
            {
                // The parent is matched by identity, so the node is attached under the same
                // logical parent even if that parent sits elsewhere in the target.
                var parentCandidate = target.FindNodeByIdentity(this.Added.Parent.Identity);
                if (parentCandidate != null)
                {
                    // Neighbour identities may be null when the added node has no sibling on that
                    // side; only Item2 of each lookup is used, as the sibling's index within the
                    // target parent.
                    var precCandidate = parentCandidate.FindChildNodeById(this.AddedAfter?.Identity);
                    var predCandidate = parentCandidate.FindChildNodeById(this.AddedBefore?.Identity);
                    // Insertion position example: with no usable neighbours (both indices -1),
                    // original ChildIndex 5 and 3 children in the target, the node is inserted at
                    // index 3, the end.
                    var targetIndex = IndexHelper.GetAddedNodeInsertionIndex(
                        this.Added.ChildIndex, 
                        precCandidate.Item2,
                        predCandidate.Item2,
                        parentCandidate.Children.Count);
                    parentCandidate.InsertNodeAt(targetIndex, this.Added, false);
                    return ConflictResolution.NotNeeded;
                }
                else
                {
                    // The parent is gone from the target, so the node can't be placed. The only
                    // allowed resolution skips the addition, and any other resolution throws.
                    var addConflict = new MergeConflict<T>
                    {
                        Type = ConflictType.AddDelete,
                        AllowedResolutions = new[] { ConflictResolution.IgnoreAddDelete },
                        RelatedLeftNode = this.Added,
                        Progress = progress
                    };

                    var resolution = this.InvokeResolver(resolverDelegate, addConflict, defaultResolution);
                    switch (resolution)
                    {
                        case ConflictResolution.IgnoreAddDelete:
                            {
                                // ignore
                                return resolution;
                            }
                        default:
                            {
                                throw new UnresolvedMergeConflictException<T>(resolution, addConflict);
                            }
                    }
                }
            }

            // found same id, check for add-add
            var attrDiff = TreeDiff<T>.GetAttributesDiff(targetNode, this.Added);
            // The same identity already exists. It counts as a conflicting add only if it hangs
            // under a different parent or its attributes differ. Child position alone is not
            // compared, so a same-parent copy with equal attributes falls through to NotNeeded.
            if (targetNode.Parent.Identity != this.Added.Parent.Identity || attrDiff != null)
            {
                var addConflict = new MergeConflict<T>
                {
                    Type = ConflictType.AddAdd,
                    AllowedResolutions = new[] { ConflictResolution.TakeLeft, ConflictResolution.TakeRight },
                    RelatedLeftNode = this.Added,
                    RelatedRightNode = targetNode,
                    Progress = progress
                };

                var resolution = this.InvokeResolver(resolverDelegate, addConflict, defaultResolution);

                // TakeLeft makes the target node match the added one. Attributes are applied
                // first, and then the node is moved if its parent differs; each step can raise its
                // own conflicts through the same resolver.
                if (resolution == ConflictResolution.TakeLeft)
                {
                    if (attrDiff != null)
                    {
                        attrDiff.Apply(target, resolverDelegate, progress, defaultResolution);
                    }

                    if (targetNode.Parent.Identity != this.Added.Parent.Identity)
                    {
                        // The move is described with the added node's siblings from its own tree,
                        // and it uses the existing target node as Original so that node is the one
                        // relocated.
                        var moveDiff = new MovedDiffItem<T>
                        {
                            Moved = this.Added,
                            MovedPred = this.Added.GetPrecedingSibling(),
                            MovedSucc = this.Added.GetFollowingSibling(),
                            Original = targetNode
                        };
                        moveDiff.Apply(target, resolverDelegate, progress, defaultResolution);
                    }
                    return resolution;
                }
                else if (resolution == ConflictResolution.TakeRight)
                {
                    // TakeRight keeps the target node exactly as it is.
                    return resolution;
                }
                else
                {
                    throw new UnresolvedMergeConflictException<T>(resolution, addConflict);
                }
            }

            // already exists
            return ConflictResolution.NotNeeded;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Format: "+Name identity @ parentIdentity:childIndex"; for a root node the parent
            // part is empty.
            return "+" + this.Added.Name + " " + this.Added.Identity + " @ " + $"{this.Added.Parent?.Identity}:{this.Added.ChildIndex}";
        }
    }

    /// <summary>
    /// A node present in the base tree but removed on the source side. Apply removes its
    /// counterpart from the target unless the target moved or modified it in the meantime.
    /// </summary>
    public class DeletedDiffItem<T> : DiffItem<T>
    {
        public DeletedDiffItem() : base(ChangeType.Deleted)
        {
        }

        public Node<T> Deleted { get; internal set; }

        public override Node<T> RelatedNode => this.Deleted;

        public override ConflictResolution Apply(
            Tree<T> target,
            MergeConflictResolverDelegate<T> resolverDelegate,
            MergeProgress progress,
            ConflictResolution defaultResolution
            )
        {
            // Absent from the target means it was already removed there, so there is nothing to
            // do.
            var targetNode = target.FindNodeByIdentity(this.Deleted.Identity);
            if (targetNode == null)
            {
                return ConflictResolution.NotNeeded;
            }
            
            // The null-conditional accesses make two root nodes compare as the same scope. A
            // different parent means the target moved the node. PreferMove keeps it and returns,
            // PreferDelete falls through to the deletion below, and anything else throws.
            if (targetNode.Parent?.Identity != this.Deleted.Parent?.Identity)
            {
                // found same id, but diff scope; check for delete-move
                var moveConflict = new MergeConflict<T>
                {
                    Type = ConflictType.DeleteMove,
                    AllowedResolutions = new[] { ConflictResolution.DeleteMovePreferMove, ConflictResolution.DeleteMovePreferDelete },
                    RelatedBaseNode = this.Deleted,
                    RelatedRightNode = targetNode,
                    Progress = progress
                };

                var resolution = this.InvokeResolver(resolverDelegate, moveConflict, defaultResolution);

                if (resolution == ConflictResolution.DeleteMovePreferMove)
                {
                    return resolution;
                }
                else if (resolution != ConflictResolution.DeleteMovePreferDelete)
                {
                    throw new UnresolvedMergeConflictException<T>(resolution, moveConflict);
                }
            }
            else
            {
                // found same id, same scope; check for delete-modify
                var attrDiff = TreeDiff<T>.GetAttributesDiff(targetNode, this.Deleted);
                // A non-null attribute diff between the target node and the base node means the
                // target edited it. PreferModify keeps the node; PreferDelete continues to the
                // deletion.
                if (attrDiff != null)
                {
                    var deleteConflict = new MergeConflict<T>
                    {
                        Type = ConflictType.DeleteModify,
                        AllowedResolutions = new[] { ConflictResolution.DeleteModifyPreferModify, ConflictResolution.DeleteModifyPreferDelete },
                        RelatedBaseNode = this.Deleted,
                        RelatedRightNode = targetNode,
                        Progress = progress
                    };

                    var resolution = this.InvokeResolver(resolverDelegate, deleteConflict, defaultResolution);

                    if (resolution == ConflictResolution.DeleteModifyPreferModify)
                    {
                        return resolution;
                    }
                    else if (resolution != ConflictResolution.DeleteModifyPreferDelete)
                    {
                        throw new UnresolvedMergeConflictException<T>(resolution, deleteConflict);
                    }
                }
            }

            // found same id, same scope; delete
            targetNode.Parent.DeleteNodeAt(targetNode.ChildIndex);

            // Deletion, whether direct or chosen by a resolution, reports NotNeeded, so callers
            // can't tell the two apart from the return value.
            return ConflictResolution.NotNeeded;
        }
        
        /// <inheritdoc/>
        public override string ToString()
        {
            return "-" + this.Deleted.Name + " " + this.Deleted.Identity + " @ " + $"{this.Deleted.Parent?.Identity}:{this.Deleted.ChildIndex}";
        }
    }

    /// <summary>
    /// Base for all change kinds. Subclasses supply the node the change concerns and the Apply step
    /// that replays the change onto a target tree, resolving conflicts through InvokeResolver.
    /// </summary>
    public abstract class DiffItem<T>
    {
        public abstract Node<T> RelatedNode { get; }

        public abstract ConflictResolution Apply(
            Tree<T> target,
            MergeConflictResolverDelegate<T> resolverDelegate,
            MergeProgress progress,
            ConflictResolution defaultResolution
            );

        public ChangeType Change { get; protected set; }

        /// <summary>
        /// Set only from inside the assembly; no shown Apply reads it.
        /// </summary>
        public DiffScope<T> Scope { get; internal set; }

        protected DiffItem(ChangeType change)
        {
            this.Change = change;
        }

        /// <summary>
        /// Links the conflict to this item and asks the delegate for a decision. Only consultations
        /// of a delegate are counted in Progress.TotalConflictCount, so Progress must be set on
        /// every conflict passed in when a delegate exists. Fail or NotNeeded from the delegate is
        /// replaced by defaultResolution. With no delegate, the default is used and nothing is
        /// counted. Example: the delegate returns Fail and the default is TakeRight, so TakeRight
        /// is returned.
        /// </summary>
        protected ConflictResolution InvokeResolver(
            MergeConflictResolverDelegate<T> resolverDelegate,
            MergeConflict<T> conflict,
            ConflictResolution defaultResolution)
        {
            conflict.RelatedDiffItem = this;

            if (resolverDelegate != null)
            {
                conflict.Progress.TotalConflictCount++;
                var res = resolverDelegate(conflict);
                switch (res)
                {
                    case ConflictResolution.Fail:
                    case ConflictResolution.NotNeeded:
                        return defaultResolution;
                    default:
                        return res;
                }
            }

            return defaultResolution;
        }
    }

    /// <summary>
    /// Maps the target-side indices of a node's neighbours to an insertion position. -1 is handled
    /// as "no usable neighbour" and IndexEpsilon as "neighbour deleted"; all other values are real
    /// child indices.
    /// </summary>
    static class IndexHelper
    {
        /// <summary>
        /// Indicate that the node was deleted.
        /// 
        /// Related fields:
        /// <see cref="DiffScope{T}.PrecDeleteIndex"/>
        /// <see cref="DiffScope{T}.FollowDeleteIndex"/>
        /// </summary>
        private const int IndexEpsilon = -2;

        /// <summary>
        /// Placement for added nodes. The node's own ChildIndex is kept where the neighbours allow
        /// it; otherwise the node goes right after the preceding sibling or right before the
        /// following one. Results are clamped to the child count only in some branches.
        /// </summary>
        internal static int GetAddedNodeInsertionIndex(int childIndex, int precIndex, int followIndex, int totalLength)
        {
            if (followIndex == -1 && precIndex == -1)
            {
                // all B
                return Math.Min(totalLength, childIndex);
            }

            // Only the preceding sibling is known. Example: precIndex 2 and childIndex 1 would put
            // the node before its predecessor, so 3 is returned; with childIndex 4 and 3 children,
            // 3 is returned.
            if (followIndex == -1 && precIndex != -1 && precIndex < totalLength)
            {
                // A B / A B M o
                // B M / B M o
                if (childIndex > precIndex) // move after
                {
                    return Math.Min(totalLength, childIndex);
                }
                // move before
                return precIndex + 1;
            }

            // Only the following sibling is known. Example: followIndex 1 and childIndex 3 would
            // land after it, so 1 is returned and the node goes just before it; childIndex 0 keeps
            // 0.
            if (followIndex != -1 && precIndex == -1)
            {
                // B A / A B
                if (childIndex <= followIndex)
                {
                    // A B / B A C
                    return Math.Min(totalLength, childIndex);
                }

                if (followIndex == IndexEpsilon)
                {
                    return totalLength; // A B
                }

                // B A C / C B
                return Math.Max(0, followIndex);
            }

            // Both neighbours are present and in order, so the node goes right after the
            // predecessor. Example: prec 1 and follow 2 give 2.
            if (followIndex >= 0 && precIndex >= 0 && followIndex > precIndex)
            {
                // B A C / C B A
                return Math.Min(totalLength, precIndex + 1);
            }

            // Covers the remaining cases: neighbours in reverse order, or a predecessor index at
            // or beyond the child count. The node is placed after the predecessor, so prec 3 and
            // follow 1 give 4.
            if (precIndex != IndexEpsilon)
            {
                return precIndex + 1; // A B
            }

            // Reached only when the predecessor was deleted and no earlier branch applied; the
            // node goes first.
            return 0;
        }

        /// <summary>
        /// Placement for moved nodes. The predecessor wins when known: the node goes right after
        /// it, or first when it was deleted. Otherwise the node goes right before the follower, or
        /// last when the follower was deleted. With neither known, the original index is clamped to
        /// the child count.
        /// </summary>
        internal static int GetMovedNodeInsertionIndex(int childIndex, int precIndex, int followIndex, int totalLength)
        {
            if (followIndex == -1 && precIndex == -1)
            {
                // all B
                return Math.Min(totalLength, childIndex);
            }

            if (precIndex != -1)
            {
                // B A
                if (precIndex == IndexEpsilon)
                {
                    return 0; // A | B
                }

                return precIndex + 1;
            }

            if (followIndex != -1 && precIndex == -1)
            {
                // A B
                if (followIndex == IndexEpsilon)
                {
                    return totalLength; // B | A
                }

                return Math.Max(0, followIndex);
            }

            return -1;
        }
    }

    /// <summary>
    /// Records name and attribute changes between a base node and its edited version, and replays
    /// them onto the target with a per-attribute three-way comparison.
    /// </summary>
    public class ModifiedDiffItem<T> : DiffItem<T>
    {
        public ModifiedDiffItem() : base(ChangeType.Modified)
        {
        }

        /// <summary>
        /// Maps each changed attribute name to its new value; FormatAttrDiff prints a null value as
        /// a deletion.
        /// </summary>
        public IDictionary<string, string> Attributes { get; internal set; } = new Dictionary<string, string>();

        public Node<T> Original { get; internal set; }

        public Node<T> Modified { get; internal set; }

        public override Node<T> RelatedNode => this.Modified;

        /// <summary>
        /// Null means the name did not change.
        /// </summary>
        public string ChangedName { get; internal set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "~" + this.Modified.Name + " " + this.Modified.Identity + " @ " + $"{this.Modified.Parent?.Identity}:{this.Modified.ChildIndex} | Attributes: {this.FormatAttrDiff()}";
        }

        public override ConflictResolution Apply(
            Tree<T> target,
            MergeConflictResolverDelegate<T> resolverDelegate,
            MergeProgress progress,
            ConflictResolution defaultResolution)
        {
            var targetNode = target.FindNodeByIdentity(this.Modified.Identity);

            // The node is absent from the target, so it is taken as deleted there. Only
            // IgnoreModifyDelete is accepted, which drops the changes; any other resolution
            // throws.
            if (targetNode == null)
            {
                // not found, assume deleted
                var modDeleteConflict = new MergeConflict<T>
                {
                    Type = ConflictType.ModifyDelete,
                    AllowedResolutions = new[] { ConflictResolution.IgnoreModifyDelete },
                    RelatedBaseNode = this.Original,
                    RelatedLeftNode = this.Modified,
                    Progress = progress
                };

                var resolution = this.InvokeResolver(resolverDelegate, modDeleteConflict, defaultResolution);
                switch (resolution)
                {
                    case ConflictResolution.IgnoreModifyDelete:
                        {
                            // ignore
                            return resolution;
                        }
                    default:
                        {
                            throw new UnresolvedMergeConflictException<T>(resolution, modDeleteConflict);
                        }
                }
            }

            // found same id, check for name and attr conflicts
            if (this.ChangedName != null)
            {
                // The name is overwritten without comparing it to the target's current name, so a
                // rename made on the target side is lost.
                targetNode.SetName(this.ChangedName);
            }

            foreach (var attrkvp in this.Attributes)
            {
                var attr = attrkvp.Key;
                var changedval = attrkvp.Value;

                var origval = this.Original.Attributes.GetOrDefault(attr);
                var curval = targetNode.Attributes.GetOrDefault(attr);

                // Three-way check per attribute. Example: base "a", target "a", change "b" means
                // the target didn't touch it, so "b" is written. Target "c" differs from both,
                // which is a conflict. Target "b" already equals the change, so neither branch
                // runs.
                if (curval == origval)
                {
                    // not changed since, flush change
                    targetNode.SetAttribute(attr, changedval);
                }
                else if (curval != changedval)
                {
                    // already changed since, conflict
                    var conflict = new MergeConflict<T>
                    {
                        Type = ConflictType.AttributeModifyModify,
                        RelatedAttribute = new AttributeMergeConflict()
                        {
                            Name = attr,
                            ChangedValue = changedval,
                            OriginalValue = origval,
                            TargetValue = curval
                        },
                        AllowedResolutions = new[] { ConflictResolution.TakeBase, ConflictResolution.TakeLeft, ConflictResolution.TakeRight, ConflictResolution.TakeResolved },
                        RelatedBaseNode = this.Original,
                        RelatedLeftNode = this.RelatedNode,
                        RelatedRightNode = targetNode,
                        Progress = progress
                    };

                    var resolution = this.InvokeResolver(resolverDelegate, conflict, defaultResolution);

                    // TakeBase restores the base value, TakeLeft writes the change, TakeRight
                    // keeps the target value, and TakeResolved writes the ResolvedValue that the
                    // resolver stored on RelatedAttribute.
                    if (resolution == ConflictResolution.TakeBase)
                    {
                        targetNode.SetAttribute(attr, origval);
                    }
                    else if (resolution == ConflictResolution.TakeLeft)
                    {
                        targetNode.SetAttribute(attr, changedval);
                    }
                    else if (resolution == ConflictResolution.TakeRight)
                    {
                        // skip
                    }
                    else if (resolution == ConflictResolution.TakeResolved)
                    {
                        targetNode.SetAttribute(attr, conflict.RelatedAttribute.ResolvedValue);
                    }
                    else
                    {
                        throw new UnresolvedMergeConflictException<T>(resolution, conflict);
                    }
                }
            }

            // Resolved attribute conflicts are not reflected in the return value; a successful
            // Apply always returns NotNeeded.
            return ConflictResolution.NotNeeded;
        }

        /// <summary>
        /// Example output: "color='red'-&gt;'blue' size=(deleted) ". A missing base value prints as
        /// ''.
        /// </summary>
        private string FormatAttrDiff()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var attr in this.Attributes)
            {
                if (attr.Value != null)
                {
                    sb.Append(attr.Key + "='" + this.Original.Attributes.GetOrDefault(attr.Key, "") + "'->'" + attr.Value + "' ");
                }
                else
                {
                    sb.Append(attr.Key + "=(deleted) ");
                }
            }
            return sb.ToString();
        }
    }
}
