/*
 * Builds a DepoGroup around a dependency object by repeatedly asking a slurp strategy which
 * children can be merged in, one level at a time. SlurpFromFixedElement either refreshes an
 * existing group or wraps a new root into one. UpdateGroup does the level-by-level expansion with
 * a single GroupSlurpState carried from round to round. Each round tracks the best role seen and
 * passes it to the strategy for the next level; when a level yields nothing, the recorded leaves
 * are copied into the group and a leader is elected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.Collections;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
  internal sealed class GroupingSlurper : IDepoSlurper
  {
    /// <summary>
    /// Mutable state for one UpdateGroup run. ContinueUsing returns the same instance, so the leaf
    /// lists keep growing across all rounds while StartingPoints is replaced by each new level.
    /// </summary>
    private sealed class GroupSlurpState
    {
      public readonly DepoGroup Group;
      public readonly List<DependencyObject> StartingPoints;
      public readonly List<DependencyObject> CompleteLeafs;
      public readonly List<DependencyObject> PartialLeafs;

      public GroupSlurpState(DepoGroup group, RanorexRole bestRole)
      {
        Group = group;
        StartingPoints = new List<DependencyObject>(group.Roots);
        CompleteLeafs = new List<DependencyObject>();
        PartialLeafs = new List<DependencyObject>();
        BestRole = bestRole;
      }

      public RanorexRole BestRole
      {
        get;
        private set;
      }

      public GroupSlurpState ContinueUsing(IEnumerable<DependencyObject> nextStartingPoints, RanorexRole bestRole)
      {
        StartingPoints.Clear();
        StartingPoints.AddRange(nextStartingPoints);
        BestRole = bestRole;
        return this;
      }
    }

    private readonly DepoMap depoMap;
    private readonly ISlurpStrategy strategy;
    private readonly IRoleDetector roleDetector;

    public GroupingSlurper(ISlurpStrategy slurpStrategy, DepoMap depoMap, IRoleDetector roleDetector)
    {
      this.depoMap = depoMap;
      strategy = slurpStrategy;
      this.roleDetector = roleDetector;
    }

    #region IDepoSlurper Members

    public DependencyObject SlurpFromFixedElement(DependencyObject root)
    {
      root.CheckNotNull("root");

      if (root is DepoGroup)
      {
        return UpdateGroup(root as DepoGroup);
      }

      // A plain element whose children the strategy would not merge is returned as it is rather
      // than being wrapped in a group.
      if (!strategy.CanSlurpNextElement(null, root, RanorexRole.Unknown))
      {
        return root;
      }

      return CreateRepresentativeElement(root);
    }

    #endregion

    #region Helper Functions

    private void ElectLeader(DepoGroup dg)
    {
      dg.SetLeader(roleDetector.GetRoleLeader(dg));
    }

    private DependencyObject UpdateGroup(DepoGroup group)
    {
      // Clearing first means each update rebuilds members and leaves from the roots instead of
      // adding to results from an earlier run.
      group.Clear();

      // I believe the roleDetector is trying to extract the "best role" 
      // from the set of CONSIDERED Roots
      var roles = Maximizer.From<Preference, RanorexRole>(roleDetector.Preference.GetPreference(RanorexRole.Unknown), RanorexRole.Unknown);

      foreach (var r in group.Roots)
      {
        var role = roleDetector.GetRole(r).RanorexRole;
        roles.Add(roleDetector.Preference.GetPreference(role), role);
      }

      // Each step expands every current starting point by one level, and returning null is used to
      // stop once a level yields nothing. LastOrDefault keeps the final state, which holds the
      // leaves accumulated over all rounds.
      var lastState = Seq.Unfold(new GroupSlurpState(group, roles.Max), state =>
        {
          var roleMaximizer = Maximizer.From<Preference, RanorexRole>(roleDetector.Preference.GetPreference(state.BestRole), state.BestRole);
          // ToArray forces this lazy query, so the leaf lists and roleMaximizer are filled as side
          // effects before children.Length is checked below.
          var children = state.StartingPoints.Select(x => new { Start = x, Next = strategy.TrySlurpNextElement(state.Group, x, state.BestRole) })
          .SelectMany(x =>
            {
              roleMaximizer.Add(roleDetector.Preference.GetPreference(x.Next.BestRole), x.Next.BestRole);
              // A start whose children were not all merged counts as a leaf: partial when some
              // were merged, complete when none were. Starts that merged every child get no leaf
              // entry.
              if (!x.Next.HasSlurpedAllAvailableChildren)
              {
                if (x.Next.SlurpableElements.Any())
                {
                  state.PartialLeafs.Add(x.Start);
                }
                else
                {
                  state.CompleteLeafs.Add(x.Start);
                }
              }
              return x.Next.SlurpableElements;
            }).ToArray();

          foreach (var c in children)
          {
            state.Group.AddDepo(c);
          }

          // if no new children were found
          if (children.Length == 0)
          {
            return null;
          }
          // The next round starts from the newly merged children and uses this round's best role.
          // For example, a level that surfaced a higher-preference role passes that role down to
          // the strategy.
          return state.ContinueUsing(children, roleMaximizer.Max);
        }).LastOrDefault();

      if (lastState != null)
      {
        // we do it this way because some children might be partial-leafs now
        // that werent; we might have slurped more recent
        foreach (var l in lastState.PartialLeafs)
        {
          group.AddPartialLeaf(l);
        }

        foreach (var l in lastState.CompleteLeafs)
        {
          group.AddCompleteLeaf(l);
        }
        ElectLeader(group as DepoGroup);
      }

      return group;
    }

    private DependencyObject CreateRepresentativeElement(DependencyObject depo)
    {
      // An element that already belongs to a group reuses that group instead of getting a second
      // one.
      var group = DepoGroup.TryGetGroup(depo) ?? new DepoGroup(depoMap);

      group.AddRoot(depo);

      return UpdateGroup(group);
    }
    #endregion
  }
}
