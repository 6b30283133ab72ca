using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Threading;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Provides useful method for dealing with common problems of JavaFX flavor and item flavor elements
	/// communicating with the JavaFX runtime.
	/// </summary>
	static class FxUtil
	{
		/// <summary>
		/// A simple version of LINQ left outer join. Returns all left items in <paramref name="left"/> in their same
		/// order, with their matching right items paired. If some left items do not have a matching right side,
		/// null is returned instead. Uses the resolver delegates to determine keys of both items.
		/// </summary>
		/// <typeparam name="R">Type of the right items.</typeparam>
		/// <typeparam name="T">Type of the left items.</typeparam>
		/// <typeparam name="S">Type of the join key.</typeparam>
		/// <param name="left">Left items.</param>
		/// <param name="right">Right items.</param>
		/// <param name="leftResolver">Resolves the key of a left item.</param>
		/// <param name="rightResolver">Resolves the key of a right item.</param>
		/// <returns>The left items paired with their matching right items.</returns>
		internal static List<KeyValuePair<T, R>> JoinOuterLeftUnique<R, T, S>(IList<T> left, IList<R> right,
			MapFunc<T, S> leftResolver, MapFunc<R, S> rightResolver)
			where R : class
			where T : class
		{
			if(left == null)
				throw new System.ArgumentNullException("left");
			if(right == null)
				throw new System.ArgumentNullException("right");
			if(leftResolver == null)
				throw new System.ArgumentNullException("leftResolver");
			if(rightResolver == null)
				throw new System.ArgumentNullException("rightResolver");

			var res = new List<KeyValuePair<T, R>>(left.Count);
			// When two right items share a key, the later one wins.
			var mapping = new Dictionary<S, R>(right.Count);
			foreach(var r in right)
			{
				var t = rightResolver(r);
				// Right items with a null key are never matched.
				if(t != null)
					mapping[t] = r;
			}

			foreach(var l in left)
			{
				var t = leftResolver(l);
				// A left item with a null key or no match is paired with null.
				R r = null;
				if(t != null)
				{
					mapping.TryGetValue(t, out r);
				}
				// Null left items are dropped, so the result can be shorter than the left list.
				if(l != null)
				{
					res.Add(new KeyValuePair<T, R>(l, r));
				}
			}

			return res;
		}
		
		/// <summary>
		/// Selects the first matching item in a list, a simple - but O(n) - search operation.
		/// </summary>
		/// <typeparam name="T">Type of the mapped value.</typeparam>
		/// <typeparam name="S">Type of the list items.</typeparam>
		/// <param name="source">Items to search.</param>
		/// <param name="target">Value to look for.</param>
		/// <param name="map">Maps an item to the value compared with <paramref name="target"/>.</param>
		/// <returns>The first matching item, or the default value if none matches.</returns>
		internal static S SelectFirst<T, S>(IList<S> source, T target, MapFunc<S, T> map)
			where T : class
		{
			foreach(var item in source)
			{
				var query = map(item);
				// A null mapped value never matches, even when the target is null.
				if(query != null && query.Equals(target))
					return item;
			}
			return default(S);
		}

		/// <summary>
		/// Ensures an item is still pointing at the same target, recreating the item and possibly retrying several times,
		/// if not.
		/// </summary>
		/// <param name="mapper">Maps a visual node to the item it displays.</param>
		/// <param name="currentItem">The item that should be displayed.</param>
		/// <param name="currentVisual">The cached visual node; may be null.</param>
		/// <param name="container">The container holding the visual nodes.</param>
		/// <param name="withRetry">Whether to retry several times.</param>
		/// <returns>The visual node displaying the item, or null.</returns>
		internal static FxFlavorElement EnsureVisualFreshness(MapFunc<JavaObjectWrapper, object> mapper, object currentItem,
			FxFlavorElement currentVisual, FxFlavorElement container, bool withRetry)
		{
			// With retry there are up to three passes; without it, a single check and lookup.
			var count = withRetry ? 3 : 1;
			for(var i = 0; i < count; i++)
			{
				if(currentVisual != null)
				{
					var t = mapper(currentVisual.jow);
					// A recycled visual now shows another item, so the cache is dropped and
					// searched again.
					if(t == null || !t.Equals(currentItem)) // It got recycled
					{
						currentVisual = null;
					}
				}
				if(currentVisual == null)
				{
					// Searches the container's current children for the first node that maps to
					// the item.
					var visItem =
						SelectFirst(FxChildrenRule.GetNodeChildrenFilteredInternal(container.jow, true), currentItem,
							mapper);
					if(visItem != null)
						currentVisual = new FxFlavorElement(visItem, container, container.RootContainerFlavorElement);
				}

				if(!withRetry)
					break;

				if(currentVisual != null)
				{
					// Not visible, nothing to wait for.
					if(!currentVisual.Visible)
						break;

					// Wait for possible animation end/visibility change
					ThreadOps.TracedSleep(100);
					break;
				}
				// Wait longer the more iterations we've tried.
				ThreadOps.TracedSleep(100 * i);
			}
			return currentVisual;
		}

		/// <summary>
		/// Gets the style class of the specific node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>The style class of the node.</returns>
		internal static string GetStyleClass(JavaObjectWrapper node)
		{
			return (string)node.InvokeGetSpecialProperty(FxFlavor.Property_Styleclass)[0];
		}

		static List<T> Filter<T>(IList<object> items)
			where T : class
		{
			var res = new List<T>(items.Count);
			foreach(var item in items)
			{
				var casted = item as T;
				if(casted != null)
					res.Add(casted);
			}
			return res;
		}
	}
}
