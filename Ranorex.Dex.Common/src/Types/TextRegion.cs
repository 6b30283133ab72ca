using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Dex.Common.Types
{
  /// <summary>
  /// This struct represents a text region - i.e. it describes
  /// the start and end position within a string and provides
  /// access to the corresponding substring
  /// </summary>
  public struct TextRegion : IComparable
  {
    /// <summary>
    /// This constant represents a text region at the beginning of any text.
    /// The <see cref="Start"/> and <see cref="End"/> properties of this regioin are both 0.
    /// The <see cref="Text"/> property equals the empty string.
    /// </summary>
    public static readonly TextRegion Beginning = new TextRegion (0, String.Empty);

    /// <summary>
    /// This constant represents a text region that does not exist.
    /// The <see cref="Start"/> and <see cref="End"/> properties of this regioin are both -1.
    /// The <see cref="Text"/> property equals the empty string.
    /// </summary>
    public static readonly TextRegion None = new TextRegion (-1, String.Empty);

    /// <summary>
    /// This flag indicates if the receiving instance
    /// represents a text region that exists or does not
    /// exist (i.e. both Start and End are equal to -1).
    /// </summary>
    public bool HasValue
    {
      // Only Start is checked, so any region built with index -1 counts as missing, whatever its
      // text.
      get { return Start != -1; }
    }

    /// <summary>
    /// The start position of the region.
    /// </summary>
    public int Start { get; private set;}

    /// <summary>
    /// The end position of the region.
    /// </summary>
    public int End { get; private set; }

    /// <summary>
    /// The length of the region.
    /// </summary>
    public int Length
    {
      // Taken from Text rather than End - Start + 1, so an empty region has Length 0 even though
      // End equals Start.
      get { return Text.Length; }
    }

    /// <summary>
    /// The substring accessible by this instance.
    /// </summary>
    public string Text { get; private set; }

    /// <summary>
    /// Construct a text match instance, based on the search string used
    /// for the match.
    /// </summary>
    /// <param name="searchString">The search string.</param>
    public TextRegion(string searchString)
      : this(0, searchString)
    {
    }

    public TextRegion(int index, string text)
      : this()
    {
      this.Text = text;
      this.Start = index;
      // End is inclusive: index 5 with "abc" gives End 7, and empty text gives End equal to Start.
      // A null text throws here.
      this.End = index + Math.Max(text.Length - 1, 0);
    }

    /// <summary>
    /// Ordering looks only at Start, while == also compares End and Text, so two regions can be
    /// neither &lt; nor &gt; and still be unequal.
    /// </summary>
    public static bool operator < (TextRegion m1, TextRegion m2)
    {
      return m1.Start < m2.Start;
    }

    public static bool operator > (TextRegion m1, TextRegion m2)
    {
      return m1.Start > m2.Start;;
    }

    public static bool operator == (TextRegion m1, TextRegion m2)
    {
      return m1.Start == m2.Start && m1.End == m2.End && m1.Text == m2.Text;
    }

    public static bool operator != (TextRegion m1, TextRegion m2)
    {
      return !(m1 == m2);
    }

    [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
    public override bool Equals(object obj)
    {
      return obj is TextRegion && this == (TextRegion) obj;
    }

    public override int GetHashCode()
    {
      // String hash codes differ between process runs in .NET, so this hash must not be stored or
      // shared across processes.
      unchecked
      {
        int seed = 13;
        const int seedFactor = 7;

        unchecked
        {
          seed *= seedFactor;
          seed += Start.GetHashCode();
          seed *= seedFactor;
          seed += End.GetHashCode();
          seed *= seedFactor;
          seed += Text.GetHashCode();
        }
        return seed;
      }
    }

    public int CompareTo(object obj)
    {
      if(obj is TextRegion)
      {
        var strMatch = (TextRegion) obj;
        return Start.CompareTo(strMatch.Start);
      }

      // Any other object, null included, yields -1, so this region sorts before it.
      return IndexOfNoMatch;
    }


    public override string ToString()
    {
      return HasValue ? String.Format("[{0}..{1}]", Start, End) : "None";
    }

    private static readonly int IndexOfNoMatch = -1;
  }

  /// <summary>
  /// This static class provides some extension methods to be applied to 
  /// an enumerator that enumerates TextRegions instances.
  /// </summary>
  public static class TextRegionEnumeratorExtension
  {
    /// <summary>
    /// Skip to the first TextRegion instance that has a matching Text property.
    /// When this method returns the current element of the enumerator is either
    /// the first TextRegion instance that has a matching Text property or 
    /// the current element is invalid because there is no element whose Text
    /// property matches the searchText.
    /// </summary>
    /// <param name="enumerator">The <see cref="IEnumerator&lt;TextRegion&gt;"/> interface.</param>
    /// <param name="text">The search text.</param>
    /// <returns>The first TextRegion instance that has a matching Text property - or TextRegion.None</returns>
    public static TextRegion SkipTo(this IEnumerator<TextRegion> enumerator, string text)
    {
      // Starts with MoveNext, so the element that was current before the call is never tested.
      // Text comparison is ordinal and case-sensitive. On a match the enumerator stays on that
      // element, so a further call continues after it; otherwise the enumerator is left past the
      // end.
      while (enumerator.MoveNext ())
      {
        if (enumerator.Current.Text == text)
          return enumerator.Current;
      }

      return TextRegion.None;
    }
  }
}
