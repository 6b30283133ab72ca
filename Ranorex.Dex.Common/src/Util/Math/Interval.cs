namespace Ranorex.Dex.Common.Util.Math;

/// <summary>
/// A part of a root range; values given relative to this part are mapped onto the root range.
/// </summary>
public sealed class Interval<T> where T : IIntervalValue<T> {
  public T Start { get; }
  public T End { get; }

  private Interval (T start, T end) {
    Start = start;
    End = end;
  }

  public static Interval<T> Root (T start, T end) {
    return new Interval<T>(start, end);
  }

  /// <summary>
  /// Start and end are given in root values.
  /// </summary>
  public Interval<T> SubInterval (T start, T end) {
    return new Interval<T>(start, end);
  }

  /// <summary>
  /// Maps a value relative to this interval onto the root range.
  /// </summary>
  public T CalcRootValue (T value) {
    return value.Interpolate(Start, End);
  }
}
