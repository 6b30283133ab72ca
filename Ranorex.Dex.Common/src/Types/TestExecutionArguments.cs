using Ranorex.Common;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Types
{
  // ReSharper disable once InconsistentNaming
  /// <summary>
  /// Class that represents string command line parameters for a testexecution,
  /// didvided into the executable and the arguments
  /// </summary>
  public sealed class TestExecutionArguments
  {
    // ReSharper disable once InconsistentNaming
    private static readonly char SPACE = ' ';
    // ReSharper disable once InconsistentNaming
    private static readonly char QUOTE = '\"';

    /// <summary>
    /// The executable.
    /// </summary>
    public FileName Executable { get; }

    /// <summary>
    /// The arguments.
    /// </summary>
    public string Arguments { get; }

    public static Opt<TestExecutionArguments> FromString(string value)
    {
      // Any failure, including null input or a missing closing quote, yields None instead of an
      // exception.
      try
      {
        return Opt.From(new TestExecutionArguments(value));
      }
      catch (System.Exception)
      {
        return Opt<TestExecutionArguments>.None;
      }
    }

    private TestExecutionArguments(string v)
    {
      var t = v.Trim();
      var i = 0;

      if (t.StartsWith("\""))
      {
        // For "a b" x the closing quote is at 4, so i is 5, the executable is a b and the
        // arguments are x.
        i = t.IndexOf(QUOTE, 1) + 1;
        if (i < 1)
          throw new System.ArgumentException(v + " contains no closing \".");

        Executable = FileName.FromString(t.Substring(1, i - 2).Trim());
      }
      else
      {
        // Unquoted, the executable ends at the first space; with no space, the arguments are
        // empty.
        i = t.IndexOf(SPACE);
        if (i < 0)
          i = t.Length;

        Executable = FileName.FromString(t.Substring(0, i).Trim());
      }

      Arguments = t.Substring(i).Trim();
    }
  }
}
