/*
 * Decides which visual children of an element may be merged into a DepoGroup. The decision rests
 * on each child's role preference and, where needed, on whether the child's screen rectangle
 * nearly matches the group's. TrySlurpNextElement fetches the children and runs the selection with
 * the group's current role. It turns the outcome into an empty, complete or partial SlurpResult
 * carrying the best role among the group role and the merged children. The group's screen
 * rectangle is computed lazily, so it is only queried when a geometric check actually runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;
using System.Diagnostics;
using Ranorex.Plugin.Wpf.Core.Collections;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined {
	internal sealed class HackyMultiSlurpStrategy : ISlurpStrategy {
		private readonly IVirtualizedElementRealizer realizer;
		private readonly IRoleDetector roler;
		private readonly bool includeContentPresenter;

		public HackyMultiSlurpStrategy(IVirtualizedElementRealizer realizer, IRoleDetector roleDetector, bool includeContentPresenter)
		{
			this.realizer = realizer;
			this.roler = roleDetector;
			this.includeContentPresenter = includeContentPresenter;
		}

		#region ISlurpStrategy Members

		public bool CanSlurpNextElement(IReadOnlyDepoGroup group, DependencyObject depo, RanorexRole detectedRole)
		{
			// Runs the full selection and keeps only whether at least one child qualifies.
			return TrySlurpNextElement(group, depo, detectedRole).SlurpableElements.Any();
		}

		public SlurpResult TrySlurpNextElement(IReadOnlyDepoGroup group, DependencyObject depo, RanorexRole detectedRole)
		{
			var children = DepoGroupUtil.GetChildren(realizer, depo, includeContentPresenter);
			var groupScreenRectangle = new Lazy<Rect?>(() => ((DependencyObject)group).GetVisualOperator().GetScreenRectangle((DependencyObject)group));

			KeyValuePair<RanorexRole, DependencyObject[]> slurp = SelectSlurpableChildren(children, detectedRole, groupScreenRectangle);

			return ToSlurpResult(children, slurp);
		}

		private static SlurpResult ToSlurpResult(DependencyObject[] children, KeyValuePair<RanorexRole, DependencyObject[]> slurp)
		{
			// Completeness is decided by count alone: selecting 3 of 3 children gives Complete, 2
			// of 3 gives Partial, and 0 gives Empty.
			if(slurp.Value.Length == 0) {
				return SlurpResult.Empty();
			}

			if(slurp.Value.Length == children.Length) {
				return SlurpResult.Complete(slurp.Value, slurp.Key);
			}
			else {
				return SlurpResult.Partial(slurp.Value, slurp.Key);
			}
		}
		#endregion

		#region Slurp Strategies

		#region Static Helpers

		/// <summary>
		/// Equals the square root of 50, about 7.07, which is the diagonal of a 5 by 5 square.
		/// </summary>
		private static readonly double MaxGeometricFuzzyThing = Math.Sqrt(Math.Pow(5, 2) + Math.Pow(5, 2));

		private static bool IsGeometricallySimilar(Rect groupRect, Rect elementRect)
		{
			if(groupRect == elementRect) {
				return true;
			}

			// Both corners must lie strictly within that distance. For example, a group at
			// (0,0)-(100,20) and an element at (3,4)-(104,23) differ by 5 at each corner and
			// match.
			if((groupRect.TopLeft - elementRect.TopLeft).Length < MaxGeometricFuzzyThing) {
				if((groupRect.BottomRight - elementRect.BottomRight).Length < MaxGeometricFuzzyThing) {
					return true;
				}
			}

			return false;
		}

		private static bool IsChildGeometricallySlurpableIntoGroup(Lazy<Rect?> groupR, DependencyObject x)
		{
			// If either rectangle is unavailable, the child is accepted rather than rejected on
			// geometry.
			if(!groupR.Value.HasValue) {
				return true;
			}

			var potentiallyEmptyRectangle = x.GetVisualOperator().GetScreenRectangle(x);
			if(potentiallyEmptyRectangle.HasValue) {
				return IsGeometricallySimilar(groupR.Value.Value, potentiallyEmptyRectangle.Value);
			}

			return true;
		}
		#endregion

		private KeyValuePair<RanorexRole, DependencyObject[]> SelectSlurpableChildren(DependencyObject[] children, RanorexRole groupRole, Lazy<Rect?> groupR)
		{
			// Seeded with the group role, then updated as children are accepted. Because the
			// filter reads max while it runs, a child accepted earlier can change the outcome for
			// later ones.
			var max = new Maximizer<Preference, RanorexRole>();
			max.Add(roler.Preference.GetPreference(groupRole), groupRole);

			DependencyObject[] slurp = children.Where(x =>
			{
				var inc = false;

				var childRole = roler.GetRole(x).RanorexRole;
				var pref = roler.Preference.GetPreference(childRole);

				// Children with low preference are always merged.
				if(pref <= Preference.MaxIgnore)
				{
					inc = true;
				}else if(pref >= Preference.MinSolitude) {
					if(AllowSingleCoolChild(max)) {
						if(children.Where(child => IsCool(child)).GetCountType() == CountType.One) {
							inc = true;
						}
					}

					if(!inc && groupRole == childRole) {
						inc = IsChildGeometricallySlurpableIntoGroup(groupR, x);
					}
				}
				else if(pref.Class == PreferenceClass.Ambiguous) {
					if(children.Length == 1) {
						inc = true;
					}
					else {
						inc = IsChildGeometricallySlurpableIntoGroup(groupR, x);
					}
				}
				else {
					throw new NotImplementedException("Distinct cases across preference values were thought to be exhaustive.");
				}

				if(inc) {
					max.Add(pref, childRole);
				}

				return inc;
			}).ToArray();

			// The key is the best role among the group role and the accepted children. The array
			// keeps the children's original order.
			return Pair.From(max.Max, slurp);
		}
		#endregion

		#region auxiliary

		[Conditional("DEBUG")]
		void DebugOutput(DependencyObject parent)
		{
		}

		[Conditional("DEBUG")]
		private void DebugOutput(DependencyObject dep, string reason, bool slurp)
		{
		}

		private bool IsCool(DependencyObject depo)
		{
			// An element counts as cool when its role's preference is at least MinSolitude.
			return roler.Preference.GetPreference(roler.GetRole(depo).RanorexRole) >= Preference.MinSolitude;
		}
		private bool AllowSingleCoolChild(Maximizer<Preference, RanorexRole> max)
		{
			return AllowSingleCoolChild(max.Max);
		}
		
		private bool AllowSingleCoolChild(RanorexRole max)
		{
			// True while the best role so far still ranks below MinSolitude, meaning no cool role
			// has yet been accepted or given as the group role.
			return roler.Preference.GetPreference(max) < Preference.MinSolitude;
		}
		#endregion
	}
}
