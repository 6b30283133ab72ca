/*
 * Holds two value types: Percentage, an int kept in 0..100 that can place itself between two other
 * percentages, and ResourceUri, a Uri wrapper built from strings or absolute paths that converts
 * back to file or directory paths through the local path.
 */
using System;
using System.Diagnostics;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Util.Math;

namespace Ranorex.Dex.Common.Types
{
  /// <summary>
  /// Class that represents a percentage value (0 - 100).
  /// </summary>
  [DebuggerDisplay("{value}%")]
  public struct Percentage : IIntervalValue<Percentage>, IHasValue<int>, IValue
  {
    public static readonly Percentage Min = new Percentage(MinV);
    public static readonly Percentage Max = new Percentage(MaxV);

    private const int MinV = 0;
    private const int MaxV = 100;

    private const double Fac = 1 / (double) 100;

    private readonly int value;
    public int Value { get { return value; } }

    public Percentage(int value)
    {
      this.value = value.CheckInRange(MinV, MaxV, "value");
    }

    public override string ToString()
    {
      return String.Format("{0}%", value);
    }

    public Percentage Interpolate(Percentage start, Percentage end)
    {
      // Maps this percentage onto the span from start to end: value 50, start 20, end 80 gives
      // diff 60, scale 0.5, result 20 + 30 = 50; the int cast truncates, so value 33 over 0..10
      // yields 3.
      var diff = end.value - (double) start.value;
      var scale = value * Fac;
      return new Percentage(start.value + (int) (diff * scale));
    }
  }

  /// <summary>
  /// Class that represents a Uri value.
  /// </summary>
  public struct ResourceUri : IHasValue<Uri>, IValue
  {
    readonly static string[] DirectorySeperators = new string[]
    {
      @"\",
      "/",
    };

    private Uri value;
    public Uri Value { get { return value; } }

    public ResourceUri(Uri value)
    {
      this.value = value;
    }

    public ResourceUri(String value)
    {
      // A relative or malformed string makes the Uri constructor throw UriFormatException.
      this.value = new Uri(value);
    }

    public ResourceUri(AbsoluteFilePath filePath)
    {
      value = new Uri(filePath.Value);
    }

    public ResourceUri(AbsoluteDirPath dirPath)
    {
      value = new Uri(dirPath.Value);
    }

    public override string ToString()
    {
      return value.ToString();
    }

    public AbsoluteFilePath ToFilePath()
    {
      // LocalPath gives the operating-system form of a file URI, which is then parsed as an
      // absolute file path.
      return AbsoluteFilePath.FromString(value.LocalPath);
    }

    public AbsoluteDirPath ToDirectoryPath()
    {
      return AbsoluteDirPath.FromString(value.LocalPath);
    }
  }
}
