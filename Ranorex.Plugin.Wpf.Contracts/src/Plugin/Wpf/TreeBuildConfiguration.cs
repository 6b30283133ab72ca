/*
 * Carries the settings for building the element tree in one serializable object: a part common to
 * both tree builders plus either a Remagined or a Classical part, depending on the factory used.
 * CreateRemagined leaves Classical null and CreateClassical leaves Remagined null. Equality
 * compares the parts by content, and the nested classes compare their string arrays element by
 * element and in order.
 */
namespace Ranorex.Plugin.Wpf {
  using System;
  using System.Linq;
  using System.Globalization;
  using Ranorex.Core.Contracts;

  /// <summary>
  /// Represents necessary data to properly build the tree. Must be serializable!
  /// </summary>
  [Serializable]
  public class TreeBuildConfiguration {
    public CommonTreeBuildConfiguration Common;
    /// <summary>
    /// Null for configurations made by CreateClassical.
    /// </summary>
    public RemaginedTreeBuildConfiguration Remagined;
    /// <summary>
    /// Set only by CreateClassical; both constructors leave it null.
    /// </summary>
    public ClassicalTreeBuildConfiguration Classical;

    /// <summary>
    /// All three parts stay null; two such instances are equal because object.Equals(null, null) is
    /// true.
    /// </summary>
    public TreeBuildConfiguration()
    {
    }

    public TreeBuildConfiguration(CommonTreeBuildConfiguration common, RemaginedTreeBuildConfiguration remagined) {
      Common = common;
      Remagined = remagined;
    }

    public static TreeBuildConfiguration CreateRemagined(
      bool showAll, bool realizeVirtualizedItems,
      string[] allowInstanceProperties,
      string[] flags,
      string[] configuredRoles, bool includeContentPresenter
    ) => new TreeBuildConfiguration(
      new CommonTreeBuildConfiguration(showAll, realizeVirtualizedItems, allowInstanceProperties, flags),
      new RemaginedTreeBuildConfiguration(configuredRoles, includeContentPresenter)
    );

    /// <summary>
    /// Remagined is passed as null, and Classical is set by the object initializer after the
    /// constructor has run.
    /// </summary>
    public static TreeBuildConfiguration CreateClassical(
      bool showAll, bool realizeVirtualizedItems,
      string[] allowInstanceProperties,
      string[] flags,
      string[] neverShowVisual, string[] alwaysShowVisual,
      string[] skip, string[] skipAndDescend, string[] skipAndDescendToSingleChild
    ) => new TreeBuildConfiguration(
      new CommonTreeBuildConfiguration(showAll, realizeVirtualizedItems, allowInstanceProperties, flags), null
    ) {
      Classical = new ClassicalTreeBuildConfiguration(neverShowVisual, alwaysShowVisual, skip, skipAndDescend, skipAndDescendToSingleChild)
    };

    public override bool Equals(object obj)
    {
      var cfg = obj as TreeBuildConfiguration;
      if (cfg == null) {
        return false;
      }

      // object.Equals returns true for two nulls and false for a single null before it calls the
      // part's own Equals.
      return object.Equals(cfg.Common, Common) && object.Equals(cfg.Remagined, Remagined)
        && object.Equals(cfg.Classical, Classical);
    }

    public override int GetHashCode()
    {
      unchecked {
        // Classical does not enter the hash, which still agrees with Equals; null parts count as
        // fixed numbers. Example with both parts null: (391 + 19838) * 23 + 1839 = 467106.
        return ((17 * 23) + (Common?.GetHashCode() ?? 19838)) * 23 + (Remagined?.GetHashCode() ?? 1839);
      }
    }

    /// <summary>
    /// Only the Remagined part is printed; when it is null, string.Format writes nothing in its
    /// place.
    /// </summary>
    public override string ToString() => string.Format(
      CultureInfo.InvariantCulture,
      "TreeBuildConfiguration [\n\t{0}]", Remagined
    );

    [Serializable]
    public sealed class CommonTreeBuildConfiguration {
      public readonly bool ShowAll;
      public readonly bool RealizeVirtualizedItems;
      public readonly string[] Flags;
      public readonly string[] AllowedInstanceProperties;

      public CommonTreeBuildConfiguration(bool showAll, bool realizeVirtualizedItems, string[] allowedInstanceProperties, string[] flags)
      {
        // Null arrays throw here, whereas the other two parts turn null into empty arrays;
        // ToString and Equals read these arrays without null checks.
        AllowedInstanceProperties = allowedInstanceProperties ?? throw new ArgumentNullException(nameof(allowedInstanceProperties));
        Flags = flags ?? throw new ArgumentNullException(nameof(flags));
        ShowAll = showAll;
        RealizeVirtualizedItems = realizeVirtualizedItems;
      }

      public override string ToString() => string.Format(
        CultureInfo.InvariantCulture,
        "Common{{\n\tShowAll:[{0}],\n\tRealizeVirtualized:[{1}],\n\tAllowInstanceProperties:[{2}],\n\tFlags:[{3}]\n}}",
        ShowAll, RealizeVirtualizedItems, string.Join(",", AllowedInstanceProperties), string.Join(",", Flags)
      );

      public override int GetHashCode()
      {
        unchecked {
          // Hashes the array contents, as Equals compares the contents; two equal
          // configurations with separate arrays get the same hash.
          var result = ((((17 * 23) + ShowAll.GetHashCode()) * 23 + RealizeVirtualizedItems.GetHashCode()) * 23 + HashHelper.HashCode(AllowedInstanceProperties)) * 23 + HashHelper.HashCode(Flags);
          return result;
        }
      }

      /// <summary>
      /// The is var pattern always matches, so the cfg != null test is what rejects null and other
      /// types. SequenceEqual is order-sensitive: [a, b] and [b, a] differ.
      /// </summary>
      public override bool Equals(object obj) => (obj as CommonTreeBuildConfiguration) is var cfg && cfg != null
        && cfg.ShowAll == ShowAll
        && cfg.RealizeVirtualizedItems == RealizeVirtualizedItems
        && cfg.AllowedInstanceProperties.SequenceEqual(AllowedInstanceProperties)
        && cfg.Flags.SequenceEqual(Flags);
    }

    [Serializable]
    public sealed class RemaginedTreeBuildConfiguration {
      public readonly string[] Roles;
      public readonly bool IncludeContentPresenter;

      public RemaginedTreeBuildConfiguration(string[] roles, bool includeContentPresenter)
      {
        // Null becomes an empty array, so a null role list and an empty one compare equal.
        Roles = roles ?? new string[0];
        IncludeContentPresenter = includeContentPresenter;
      }

      /// <summary>
      /// Prints only how many roles there are, not the roles themselves.
      /// </summary>
      public override string ToString() => string.Format(
        CultureInfo.InvariantCulture,
        "Remagined{{RoleMappingCount:{0},IncludeContentPresenter:{1}\n}}",
        Roles.Count(), IncludeContentPresenter
      );

      public override int GetHashCode()
      {
        unchecked {
          // Hashes the Roles array contents, like Equals.
          return ((17 * 23) + HashHelper.HashCode(Roles)) * 23 + IncludeContentPresenter.GetHashCode();
        }
      }

      public override bool Equals(object obj) {
        var cfg = obj as RemaginedTreeBuildConfiguration;
        if (cfg == null) {
          return false;
        }

        return cfg.Roles.SequenceEqual(Roles) && cfg.IncludeContentPresenter.Equals(IncludeContentPresenter);
      }
    }

    /// <summary>
    /// The type-name lists of the classic tree: types whose visual tree is never or always shown, and types that
    /// are skipped, skipped with their children taken, or skipped for a single child.
    /// </summary>
    [Serializable]
    public sealed class ClassicalTreeBuildConfiguration {
      public readonly string[] NeverShowVisual;
      public readonly string[] AlwaysShowVisual;
      public readonly string[] Skip;
      public readonly string[] SkipAndDescend;
      public readonly string[] SkipAndDescendToSingleChild;

      public ClassicalTreeBuildConfiguration(string[] neverShowVisual, string[] alwaysShowVisual, string[] skip,
        string[] skipAndDescend, string[] skipAndDescendToSingleChild)
      {
        // Each null list becomes empty, so null and empty lists compare equal.
        NeverShowVisual = neverShowVisual ?? new string[0];
        AlwaysShowVisual = alwaysShowVisual ?? new string[0];
        Skip = skip ?? new string[0];
        SkipAndDescend = skipAndDescend ?? new string[0];
        SkipAndDescendToSingleChild = skipAndDescendToSingleChild ?? new string[0];
      }

      /// <summary>
      /// Uses only the array lengths, which equal configurations share, and leaves out
      /// SkipAndDescendToSingleChild. Example with lengths 1, 2, 3, 4: 1 + 31 * (2 + 31 * (3 + 31 *
      /// 4)) = 122110.
      /// </summary>
      public override int GetHashCode() => NeverShowVisual.Length + 31 * (AlwaysShowVisual.Length + 31 * (Skip.Length + 31 * SkipAndDescend.Length));

      /// <summary>
      /// All five lists are compared, each in order.
      /// </summary>
      public override bool Equals(object obj) => obj is ClassicalTreeBuildConfiguration cfg
        && cfg.NeverShowVisual.SequenceEqual(NeverShowVisual) && cfg.AlwaysShowVisual.SequenceEqual(AlwaysShowVisual)
        && cfg.Skip.SequenceEqual(Skip) && cfg.SkipAndDescend.SequenceEqual(SkipAndDescend)
        && cfg.SkipAndDescendToSingleChild.SequenceEqual(SkipAndDescendToSingleChild);
    }
  }
}
