/*
 * Replays a node replacement from a diff onto a target tree by swapping out the node with the same
 * identity. If the target has deleted that node, a replace/delete conflict is raised. If the
 * target's node differs from Original, a replace/modify conflict lets the resolver pick base, left
 * or right. Otherwise Replaced is swapped in without a conflict.
 */
namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public class ReplacedDiffItem<T> : DiffItem<T>
	{
		public ReplacedDiffItem() : base(ChangeType.Replaced) { }

		public Node<T> Original { get; internal set; }
		public Node<T> Replaced { get; internal set; }

		public override Node<T> RelatedNode => Replaced;

		public override string ToString()
		{
			// Renders as !name identity @ parent:index, for example !item a1 @ p1:3.
			return "!" + Replaced.Name + " " + Replaced.Identity + " @ " + $"{Replaced.Parent?.Identity}:{Replaced.ChildIndex}";
		}

		public override ConflictResolution Apply(Tree<T> target, MergeConflictResolverDelegate<T> resolverDelegate, MergeProgress progress, ConflictResolution defaultResolution)
		{
			var new_node = target.FindNodeByIdentity(Replaced.Identity);

			if (new_node == null)
			{
				var conflict = new MergeConflict<T>
				{
					Type = ConflictType.ReplaceDelete,
					AllowedResolutions = new[] { ConflictResolution.IgnoreReplaceDelete },
					RelatedBaseNode = Original,
					RelatedLeftNode = RelatedNode,
					Progress = progress
				};
				var resolution = InvokeResolver(resolverDelegate, conflict, defaultResolution);
				if (resolution != ConflictResolution.IgnoreReplaceDelete)
					throw new UnresolvedMergeConflictException<T>(resolution, conflict);
				return resolution;
			}

			// Tree hashes cover whole subtrees, so a change anywhere below the node in the target
			// also counts as a modification.
			if (new_node.GetTreeHash() != Original.GetTreeHash())
			{
				var conflict = new MergeConflict<T>
				{
					Type = ConflictType.ReplaceModify,
					AllowedResolutions = new[] { ConflictResolution.TakeBase, ConflictResolution.TakeLeft, ConflictResolution.TakeRight },
					RelatedBaseNode = Original,
					RelatedLeftNode = Replaced,
					RelatedRightNode = new_node,
					Progress = progress
				};
				var resolution = InvokeResolver(resolverDelegate, conflict, defaultResolution);

				switch (resolution)
				{
					// TakeLeft and TakeBase both swap the target node in place with Replaced or
					// Original and their subnodes, while TakeRight leaves the target's version
					// untouched.
					case ConflictResolution.TakeLeft:
						new_node.Parent?.DeleteNodeAt(new_node.ChildIndex);
						new_node.Parent.InsertNodeAt(new_node.ChildIndex, Replaced, withSubnodes: true);
						break;
					case ConflictResolution.TakeRight:
						break;
					case ConflictResolution.TakeBase:
						new_node.Parent?.DeleteNodeAt(new_node.ChildIndex);
						new_node.Parent.InsertNodeAt(new_node.ChildIndex, Original, withSubnodes: true);
						break;
					default:
						throw new UnresolvedMergeConflictException<T>(resolution, conflict);
				}
				return resolution;
			}

			new_node.Parent?.DeleteNodeAt(new_node.ChildIndex);
			new_node.Parent.InsertNodeAt(new_node.ChildIndex, Replaced, withSubnodes: true);
			return ConflictResolution.NotNeeded;
		}
	}
}
