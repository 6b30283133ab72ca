/*
 * Replays one move from a diff onto a target tree. Original is the base node and Moved is its
 * moved copy; MovedPred and MovedSucc are the siblings used to place the node. Apply finds the
 * node and its destination parent in the target by identity. It then either corrects the node's
 * index, raises a move/delete or move/move conflict through InvokeResolver, skips an identical
 * subtree that is already present, or removes the node and reinserts it under the destination.
 */
namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public class MovedDiffItem<T> : DiffItem<T>
	{
		public MovedDiffItem() : base(ChangeType.Moved) { }

		public Node<T> Original { get; internal set; }
		public Node<T> Moved { get; internal set; }

		public Node<T> MovedPred { get; internal set; }
		public Node<T> MovedSucc { get; internal set; }

		public override Node<T> RelatedNode => Moved;

		/// <summary>
		/// Compares parent identities rather than node instances, so a move that only changes the
		/// index counts as local.
		/// </summary>
		public bool IsNonLocalMove => Original.Parent.Identity != Moved.Parent.Identity;

		public override ConflictResolution Apply(Tree<T> target, MergeConflictResolverDelegate<T> resolverDelegate, MergeProgress progress, ConflictResolution defaultResolution)
		{
			// Without both parents neither end of the move can be looked up by identity, so the
			// item is skipped.
			if (Original.Parent == null || Moved.Parent == null) // Restructured move
				return ConflictResolution.NotNeeded;

			var new_node = target.FindNodeByIdentity(Original.Identity);
			var new_target = target.FindNodeByIdentity(Moved.Parent.Identity);
			var new_parent = Original.Parent;

			// The target already has the node under the destination parent, so only its index
			// among the siblings may need correcting, and no conflict arises.
			if ((new_node != null) && (new_node.Parent.Identity == new_target?.Identity))
			{
				var curnode_parent = new_node.Parent;
				var curnode_pred = curnode_parent.FindChildNodeById(MovedPred?.Identity);
				var curnode_succ = curnode_parent.FindChildNodeById(MovedSucc?.Identity);

				int target_index = IndexHelper.GetMovedNodeInsertionIndex(Moved.ChildIndex, curnode_pred.Item2, curnode_succ.Item2, curnode_parent.Children.Count);
				if (new_node.ChildIndex != target_index) // Check if the indexes have to be corrected
					curnode_parent.MoveNode(new_node.ChildIndex, target_index);
				return ConflictResolution.NotNeeded;
			}

			// The destination parent is gone from the target. IgnoreMoveDeleteAndDeleteSource also
			// removes the node from where it still sits. Any answer other than the two allowed
			// ones throws.
			if (new_target == null) // move/delete
			{
				var conflict = new MergeConflict<T>
				{
					Type = ConflictType.MoveDelete,
					AllowedResolutions = new[] { ConflictResolution.IgnoreMoveDelete, ConflictResolution.IgnoreMoveDeleteAndDeleteSource },
					RelatedBaseNode = Original,
					RelatedLeftNode = Moved,
					Progress = progress
				};
				var resolution = InvokeResolver(resolverDelegate, conflict, defaultResolution);
				if(resolution == ConflictResolution.IgnoreMoveDeleteAndDeleteSource)
				{
					new_node?.Parent?.DeleteNodeAt(new_node.ChildIndex);
				}
				switch (resolution)
				{
					case ConflictResolution.IgnoreMoveDelete:
					case ConflictResolution.IgnoreMoveDeleteAndDeleteSource:
						return resolution;
					default:
						throw new UnresolvedMergeConflictException<T>(resolution, conflict);
				}
			}

			// The node is deleted in the target and the move changed its parent, so only
			// IgnoreMoveDelete is accepted. A deleted node whose move stayed in the same parent
			// falls through and is not reinserted by the check further down.
			if ((new_node == null) && (new_parent.Identity != new_target?.Identity))
			{
				var conflict = new MergeConflict<T>
				{
					Type = ConflictType.MoveDelete,
					AllowedResolutions = new[] { ConflictResolution.IgnoreMoveDelete },
					RelatedBaseNode = Original,
					RelatedLeftNode = Moved,
					Progress = progress
				};
				var resolution = InvokeResolver(resolverDelegate, conflict, defaultResolution);
				if (resolution != ConflictResolution.IgnoreMoveDelete)
					throw new UnresolvedMergeConflictException<T>(resolution, conflict);

				return resolution;
			}

			// Check if target the target nodes already contain such a node (must test only "add" because new_node can't happen to contain the node)
			var add_node = new_target.FindChildNodeById(Moved.Identity).Item1;
			// An identical subtree, with the same tree hash, under the destination means this move
			// is already present, so nothing is inserted twice.
			if ((add_node != null) && (add_node.GetTreeHash() == Moved.GetTreeHash()))
			{
				return ConflictResolution.NotNeeded;
			}

			// The target moved the node to a third parent. TakeLeft applies this move, TakeRight
			// keeps the target's placement, and TakeBase moves the node back to its base parent,
			// or gives up if that parent is gone.
			if ((new_node != null) && (new_parent.Identity != new_node.Parent.Identity) && (new_target.Identity != new_node.Parent.Identity))
			{
				var conflict = new MergeConflict<T>
				{
					Type = ConflictType.MoveMove,
					AllowedResolutions = new[] { ConflictResolution.TakeLeft, ConflictResolution.TakeRight, ConflictResolution.TakeBase },
					RelatedBaseNode = Original,
					RelatedLeftNode = Moved,
					RelatedRightNode = new_node,
					Progress = progress
				};
				var resolution = InvokeResolver(resolverDelegate, conflict, defaultResolution);

				switch (resolution)
				{
					case ConflictResolution.TakeLeft:
						break;
					case ConflictResolution.TakeRight:
						return ConflictResolution.TakeRight;
					case ConflictResolution.TakeBase:
						new_target = target.FindNodeByIdentity(Original.Parent.Identity);
						if (new_target == null)
							return resolution;
						break;
					default:
						throw new UnresolvedMergeConflictException<T>(resolution, conflict);
				}
			}

			// If the node is absent from the target, Moved itself is inserted with its subtree.
			if ((new_node != null) || (new_parent.Identity != new_target.Identity))
			{
				// Remove node from old parent and insert at new parent
				var new_pred = new_target.FindChildNodeById(MovedPred?.Identity);
				var new_succ = new_target.FindChildNodeById(MovedSucc?.Identity);

				var insert_pos = IndexHelper.GetAddedNodeInsertionIndex(Moved.ChildIndex, new_pred.Item2, new_succ.Item2, new_target.Children.Count);

				new_node?.Parent.DeleteNodeAt(new_node.ChildIndex);
				// Note: we are explicitly not reassigning the child node, so that user can assign new conflict data if he wants

				new_target.InsertNodeAt(insert_pos, (new_node != null) ? new_node : Moved, withSubnodes: true);
			}

			return ConflictResolution.NotNeeded;
		}

		public override string ToString()
		{
			// Renders as <>name identity @oldParent:oldIndex => newParent:newIndex, for example
			// <>item a1 @p1:2 => p2:0.
			return "<>" + Original.Name + " " + Original.Identity + " @" + $"{Original.Parent?.Identity}:{Original.ChildIndex}" + " => " +
				$"{Moved.Parent?.Identity}:{Moved.ChildIndex}";
		}
	}
}
