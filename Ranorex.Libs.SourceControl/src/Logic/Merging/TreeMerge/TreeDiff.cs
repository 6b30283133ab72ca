using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Logical grouping of related type in namespace")]
	[SuppressMessage("Microsoft.Design", "CA1049:TypesThatOwnNativeResourcesShouldBeDisposable", Justification = "This class cannot be changed to be disposable because it is a reusable component")]
	public class TreeDiff<T>
	{
		/// <summary>
		///   Applies the changes in a list of diff items to a copy of the target tree.
		/// </summary>
		public static Tree<T> Apply(Tree<T> target, IList<DiffItem<T>> items, MergeConflictResolverDelegate<T> conflictResolverDelegate = null, bool tryAutoResolveFailedFromSameScope = false)
		{
			// Work on a deep clone, so the caller's target tree is never changed; the returned
			// tree carries all applied items.
			var result = target.DeepClone();
			// Maps scope id to the last resolution chosen in that scope, so later items of the
			// same scope can reuse it as their fallback.
			var scopeWiseConflictResolution = new Dictionary<string, ConflictResolution>();

			int currentItemIndex = 0;
			int conflictCount = 0;
			foreach (var item in items)
			{
				ConflictResolution fallbackConflictResolution;
				// Scopes with no stored resolution fall back to Fail, so a conflict there still
				// goes to the resolver delegate.
				if (!scopeWiseConflictResolution.TryGetValue(item.Scope.ScopeId, out fallbackConflictResolution))
				{
					fallbackConflictResolution = ConflictResolution.Fail;
				}

				var progress = new MergeProgress
				{
					CurrentItemIndex = currentItemIndex,
					TotalItemCount = items.Count,
					TotalConflictCount = conflictCount,
				};
				// The item reports conflicts through progress, so the running total is read back
				// from it after each apply.
				var conflictResolution = item.Apply(result, conflictResolverDelegate, progress, fallbackConflictResolution);
				conflictCount = progress.TotalConflictCount;

				// Store conflict resolution from current item, to be used as fallback for other items within same scope
				if (tryAutoResolveFailedFromSameScope && conflictResolution != ConflictResolution.NotNeeded &&
					conflictResolution != ConflictResolution.Fail)
				{
					scopeWiseConflictResolution[item.Scope.ScopeId] = conflictResolution;
				}

				currentItemIndex++;
			}
			return result;
		}

		/// <summary>
		/// Runs the merge twice, once preferring left and once preferring right, and returns the
		/// larger count. The target is cloned inside Apply, so neither run changes it.
		/// </summary>
		public static int EstimateConflictCount(Tree<T> target, IList<DiffItem<T>> items, params MergeConflictResolverDelegate<T>[] resolvers)
		{
			var leftCount = 0;
			var rightCount = 0;

			// Apply Continue resolver to all items and increase the leftCount by 1 each. 
			// The expectation is every item will lead to conflict.
			// This resolver should be added to the end of resolvers so that any failure in other resolvers increase count
			var leftCountResolverChain = new List<MergeConflictResolverDelegate<T>>(resolvers)
			{
				mc => { leftCount++; return ConflictResolution.Continue; },
				MergeConflict<T>.AutoPreferLeftResolver,
			};
			// The counting delegate returns Continue, so the chain goes on to the auto resolver
			// and every conflict still gets resolved during the run.
			Apply(target, items, new MergeConflictResolverChain<T>(leftCountResolverChain.ToArray()));

			// Apply Continue resolver to all items and increase the rightCount by 1 each. 
			// The expectation is every item will lead to conflict.
			// This resolver should be added to the end of resolvers so that any failure in other resolvers increase count
			var rightCountResolverChain = new List<MergeConflictResolverDelegate<T>>(resolvers)
			{
				mc => { rightCount++; return ConflictResolution.Continue; },
				MergeConflict<T>.AutoPreferRightResolver,
			};
			Apply(target, items, new MergeConflictResolverChain<T>(rightCountResolverChain.ToArray()));

			// For example, 3 conflicts seen on the left run and 5 on the right run give an
			// estimate of 5.
			return Math.Max(leftCount, rightCount);
		}

		/// <summary>
		///   Compares an inner node of the tree using a dirty algorithm that should work fine most of the time.
		///   To compare the root nodes of the tree, call this method on the root.
		/// </summary>
		public static IList<DiffItem<T>> Diff(Node<T> left, Node<T> right)
		{
			var items = new List<DiffItem<T>>();
			// Each root is wrapped in a one-element list so that the root pair goes through the
			// same sibling-matching path as children.
			DiffInternal(new List<Node<T>> { left }, new List<Node<T>> { right }, items);
			// Global moves must be collected before scopes are built, because it replaces and
			// removes items.
			CollectGlobalMoves(items);
			var scopeWiseDiffItems = DiffScope<T>.BuildScopes(items);
			foreach (var item in items)
			{
				// Nodes without a scope fall under the "DEFAULT" key, so BuildScopes is expected
				// to provide that key.
				var diffScope = scopeWiseDiffItems[item.RelatedNode.Scope ?? "DEFAULT"];
				item.Scope = diffScope;
			}

			// HACK: We want Deleted diff items to be applied after other items, because this
			// resolves a whole bunch of conflicts we had earlier. We simply sort them down somewhat because
			// we have the information that no children should be removed too.
			return items.Where(i => i.Change != ChangeType.Deleted).Concat(items.Where(i => i.Change == ChangeType.Deleted)).ToList();
		}

		/// <summary>
		/// Returns null when both the name and all attributes match ordinally. Otherwise, a removed
		/// attribute maps to null and a new or changed one maps to its value from b.
		/// </summary>
		internal static ModifiedDiffItem<T> GetAttributesDiff(Node<T> a, Node<T> b)
		{
			// Custom string comparer is needed as we are depending on the fact that
			// comparison is done ordinally.
			var comparer = StringComparer.Ordinal;

			var attributeChanges = new Dictionary<string, string>();
			foreach (var attr in a.Attributes)
			{
				string newValue;
				if (b.Attributes.TryGetValue(attr.Key, out newValue))
				{
					if (!comparer.Equals(newValue, attr.Value))
					{
						attributeChanges[attr.Key] = newValue;
					}
				}
				else
				{
					attributeChanges[attr.Key] = null;
				}
			}
			foreach (var attr in b.Attributes)
			{
				if (!a.Attributes.ContainsKey(attr.Key))
				{
					attributeChanges[attr.Key] = attr.Value;
				}
			}

			var nameChange = comparer.Equals(a.Name, b.Name) ? null : b.Name;

			if (attributeChanges.Count > 0 || nameChange != null)
			{
				return new ModifiedDiffItem<T>
				{
					Original = a,
					Modified = b,
					Attributes = attributeChanges,
					ChangedName = nameChange,
				};
			}
			return null;
		}

		private class AdjustedNodePair
		{
			public Node<T> Left { get; set; }
			public Node<T> Right { get; set; }
			public int LeftAdjustedIndex { get; set; }
			public int RightAdjustedIndex { get; set; }
		}

		/// <summary>
		/// Walks both sibling lists in order. A left node either matches the right node at the
		/// cursor or is looked up further on. Matched pairs are kept, and unmatched leftovers
		/// become deletes or adds.
		/// </summary>
		private static void DiffInternal(IReadOnlyList<Node<T>> left, IReadOnlyList<Node<T>> right, List<DiffItem<T>> items)
		{
			int curLeft = 0;
			int curRight = 0;

			var leftSet = new HashSet<Node<T>>(left);
			var rightSet = new HashSet<Node<T>>(right);

			var keptNodes = new List<AdjustedNodePair>();
			var keptRightNodes = new HashSet<Node<T>>();

			var rightNodesById = new Dictionary<string, Node<T>>(StringComparer.Ordinal);
			foreach (var node in right)
			{
				if (node.Identity != null)
				{
					rightNodesById[node.Identity] = node;
				}
			}

			while (true)
			{
				var leftNode = curLeft < left.Count ? left[curLeft] : null;

				var rightNode = curRight < right.Count ? right[curRight] : null;

				Node<T> matchRight = rightNode;

				// Only a match at the cursor advances the right cursor; a match found further on
				// leaves it in place, so skipped right nodes can still match later.
				if (NodesMatch(leftNode, rightNode))
				{
					curRight++;
				}
				else
				{
					int index = FindMatch(right, leftNode, curRight, rightNodesById);
					matchRight = index >= 0 ? right[index] : null;
				}

				curLeft++;

				if (matchRight != null)
				{
					// Mark them as "kept", meaning do not mark them as deleted or added.

					var attrsDiff = GetAttributesDiff(leftNode, matchRight);
					if (attrsDiff != null)
					{
						items.Add(attrsDiff);
					}
					// The child indices are stored so DetectMoves can rank the kept nodes on each
					// side.
					keptNodes.Add(new AdjustedNodePair
						{
							Left = leftNode,
							Right = matchRight,
							LeftAdjustedIndex = leftNode.ChildIndex,
							RightAdjustedIndex = matchRight.ChildIndex
						});
					keptRightNodes.Add(matchRight);

					// Recursively compare the children of the two nodes, only if the node contents are transparent.

					if (!leftNode.IsContentOpaque)
					{
						DiffInternal(leftNode.Children, matchRight.Children, items);
					}
					else if (leftNode.GetTreeHash() != matchRight.GetTreeHash())
					{
						items.Add(new ReplacedDiffItem<T>
						{
							Original = leftNode,
							Replaced = matchRight,
						});
					}

					// Mark these nodes as processed, so they are not marked again
					leftSet.Remove(leftNode);
					rightSet.Remove(matchRight);
				}
				// The loop stops once either list is exhausted. Leftover left nodes stay in
				// leftSet and are reported as deleted.
				if (!(leftNode != null && rightNode != null)) break;
			}

			// Now mark deleted nodes, moved nodes and added nodes

			MarkNodesAsDeleted(leftSet, items);
			// Moves are detected after deletes and before adds, which fixes the order in which
			// these items appear.
			DetectMoves(items, keptNodes, keptRightNodes);
			MarkNodesAsAdded(rightSet, items);
		}

		private static void DetectMoves(List<DiffItem<T>> items, List<AdjustedNodePair> keptNodes, HashSet<Node<T>> keptRightNodes)
		{
			if (keptNodes.Count == 0)
			{
				return;
			}

			// Ranks are renumbered from 0 among kept nodes only, so deleted or added siblings do
			// not look like moves. For example, left indices 0, 2, 5 become 0, 1, 2.
			var sortedKeptNodes = keptNodes.OrderBy(n => n.LeftAdjustedIndex).ToArray();
			for (int i = 0; i < sortedKeptNodes.Length; i++)
			{
				sortedKeptNodes[i].LeftAdjustedIndex = i;
			}

			var sortedKeptNodes2 = keptNodes.OrderBy(n => n.RightAdjustedIndex).ToArray();
			for (int i = 0; i < sortedKeptNodes2.Length; i++)
			{
				sortedKeptNodes2[i].RightAdjustedIndex = i;
			}

			var fixedPointNodes = new HashSet<Node<T>>();
			// A null predecessor means the node moved to the front, which always counts as an
			// anchored position.
			fixedPointNodes.Add(null); // Siblings are always fixed no matter what

			var suspectedMoves = new List<MovedDiffItem<T>>();
			var confirmedMoves = new List<DiffItem<T>>();

			foreach (var node in keptNodes)
			{
				if (node.LeftAdjustedIndex != node.RightAdjustedIndex)
				{
					// Skip Moves detection for non-ordered items
					if (node.Right.Parent.ChildOrdering != NodeChildOrdering.None || 
						node.Left.Parent.ChildOrdering != NodeChildOrdering.None)
					{

						suspectedMoves.Add(new MovedDiffItem<T>
						{
							Moved = node.Right,
							MovedPred = node.Right.GetPrecedingSibling(n => keptRightNodes.Contains(n)),
							MovedSucc = node.Right.GetFollowingSibling(n => keptRightNodes.Contains(n)),
							Original = node.Left,
						});
					}
				}
				else
				{
					fixedPointNodes.Add(node.Right);
				}
			}

			// A move is confirmed only once its predecessor is fixed, so the confirmed list runs
			// from front to back. If no remaining move has a fixed predecessor, an exception is
			// thrown.
			while (suspectedMoves.Count > 0)
			{
				var confirmed = suspectedMoves.FirstOrDefault(item => fixedPointNodes.Contains(item.MovedPred));
				if (confirmed == null) throw new DivideByZeroException();

				suspectedMoves.Remove(confirmed);
				confirmedMoves.Add(confirmed);
				fixedPointNodes.Add(confirmed.Moved);
			}

			items.AddRange(confirmedMoves);
		}

		private static void MarkNodesAsAdded(HashSet<Node<T>> rightSet, List<DiffItem<T>> items)
		{
			// Every descendant of an added subtree gets its own item, parents before children,
			// with neighbour anchors from the right tree.
			foreach (var rootNode in rightSet)
			{
				foreach (var node in rootNode.GetDescendantsAndSelf())
				{
					items.Add(new AddedDiffItem<T>
					{
						Added = node,
						AddedAfter = node.GetPrecedingSibling(),
						AddedBefore = node.GetFollowingSibling(),
					});
				}
			}
		}

		private static void MarkNodesAsDeleted(HashSet<Node<T>> leftSet, List<DiffItem<T>> items)
		{
			foreach (var rootNode in leftSet)
			{
				// We want to delete from inside out, that is, from the bottom to the top.
				// This is because if we delete a node that has children, we get weird results.
				// For a node that is deleted with some of the children still there, Git gives us
				// nothing about the children that are still there. Other VCSes might do that as well.
				// Therefore, we need to make sure that we do the children first.
				// HACK: This is a hack to enable RXREP -> RXREP SVN 2 TFS merging, which is important.

				foreach (var node in rootNode.GetDescendantsAndSelf().Reverse())
				{
					items.Add(new DeletedDiffItem<T>
					{
						Deleted = node,
					});
				}
			}
		}

		/// <summary>
		/// Two nodes match when both have a non-empty identity and the identities are equal
		/// ordinally. If either identity is null or empty, the nodes match only when their tree
		/// hashes are equal.
		/// </summary>
		internal static bool NodesMatch(Node<T> a, Node<T> b)
		{
			if (a == null || b == null) return false;

			var aId = a.Identity;
			var bId = b.Identity;
			if (string.IsNullOrEmpty(aId) || string.IsNullOrEmpty(bId))
			{
				// If at least one of the nodes does not have an identity, they have to have the same hash
				return a.GetTreeHash() == b.GetTreeHash();
			}
			return StringComparer.Ordinal.Equals(aId, bId);
		}

		/// <summary>
		/// Returns the index in the right list, or -1. A node with an identity is found only
		/// through the identity map, and a hit before start counts as no match.
		/// </summary>
		private static int FindMatch(IReadOnlyList<Node<T>> list, Node<T> match, int start, Dictionary<string, Node<T>> rightNodesById)
		{
			int nomatch = -1;
			if (match == null) return nomatch;

			// If the node has an ID, quickly test the node at where it was before
			Node<T> atWhereItWas;
			if (match.Identity != null && rightNodesById.TryGetValue(match.Identity, out atWhereItWas))
			{
				if (atWhereItWas.ChildIndex < start) return -1; // Moved too far away, so that it is not visited

				return atWhereItWas.ChildIndex;
			}

			// Search for a node that matches at index and later.
			for (int i = start; i < list.Count; i++)
			{
				if (NodesMatch(match, list[i])) return i;
			}
			return nomatch;
		}

		/// <summary>
		/// Pairs deletes and adds of the same identity across the whole diff. A pair that moved to
		/// another parent or index becomes a move placed where the add was. A pair that did not
		/// move is dropped. Any attribute change is inserted right after the item it depends on.
		/// </summary>
		private static void CollectGlobalMoves(List<DiffItem<T>> items)
		{
			// ToDictionary throws if two added nodes share an identity.
			var removeItems = items.OfType<AddedDiffItem<T>>().Where(i => i.Added.Identity != null).ToDictionary(i => i.Added.Identity);
			
			var indexValueMap = new Dictionary<DiffItem<T>, int>(items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				indexValueMap[items[i]] = i;
			}

			var itemsToRemove = new HashSet<DiffItem<T>>();
			// Addition items that should be applied in proper place
			var moveItems = new List<Tuple<DiffItem<T>, int>>();
			// For Modifications that has moves we need to make sure modification goes after move
			var responceItems = new List<Tuple<DiffItem<T>, DiffItem<T>>>();
			foreach (var del in items.OfType<DeletedDiffItem<T>>())
			{
				AddedDiffItem<T> add;
				if (del.Deleted.Identity != null && removeItems.TryGetValue(del.Deleted.Identity, out add))
				{
					itemsToRemove.Add(del);
					var addIndex = indexValueMap[add];
					var addNode = add.Added;
					var deletedNode = del.Deleted;
					var secondaryDiff = GetAttributesDiff(deletedNode, add.Added);
					// Parents are compared by identity, so two different parents that both lack an
					// identity count as the same parent.
					if (deletedNode.Parent?.Identity != addNode.Parent?.Identity ||
						deletedNode.ChildIndex != addNode.ChildIndex)
					{
						var movedDiffItem = new MovedDiffItem<T>
						{
							Moved = add.Added,
							MovedPred = addNode.GetPrecedingSibling(),
							MovedSucc = addNode.GetFollowingSibling(),
							Original = deletedNode,
						};
						moveItems.Add(Tuple.Create<DiffItem<T>, int>(movedDiffItem, addIndex));
						if (secondaryDiff != null)
						{
							// We can not try resolve a modification before MovedDiffItem is resolved.
							// As our modification will not be applied if deleted and added item are different syntactically
							responceItems.Add(Tuple.Create<DiffItem<T>, DiffItem<T>>(secondaryDiff, movedDiffItem));
						}
					}
					else
					{
						itemsToRemove.Add(add);
						if (secondaryDiff != null)
						{
							responceItems.Add(Tuple.Create<DiffItem<T>, DiffItem<T>>(secondaryDiff, add));
						}
					}
				}
			}

			foreach (var moveItem in moveItems)
			{
				// replace add item with move diff item
				items[moveItem.Item2] = moveItem.Item1;
			}
			foreach (var insertItem in responceItems)
			{
				// The insert goes after the move or add item, so the modification is applied once
				// the node is in place.
				items.Insert(items.IndexOf(insertItem.Item2) + 1, insertItem.Item1);
			}

			// Remove replaced delete items and unmoved add items
			items.RemoveAll(item => itemsToRemove.Contains(item));
		}
	}
}
