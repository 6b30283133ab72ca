/*
 * Validates free text holding one process entry per line, and exposes the parsed entries once the
 * text is valid. An entry that starts with ProcessLogic.RegexPrefix must compile as a regular
 * expression after that prefix is removed. Any other entry must contain no character that is
 * invalid in a file name. ProcessList returns nothing while validation errors exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ranorex.Common.Extensions;
using Ranorex.Controls.Whitelisting.Resources;
using Ranorex.Core.ProcessHandling;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Whitelisting.ViewModels;

internal sealed class EnterProcessListViewModel : ViewModel
{
  private string userInput = string.Empty;

  public EnterProcessListViewModel()
  {
    // ProcessList depends on HasValidationErrors reflecting this validator.
    AddValidation(nameof(UserInput), ValidateUserInput);
  }

  private string ValidateUserInput()
  {
    // Empty input is not an error, so no tooltip is shown; ProcessList then returns an empty
    // sequence.
    if (UserInput.IsNullOrEmpty())
      return null;

    // Input made only of whitespace is an error, unlike empty input.
    if (UserInput.IsNullOrWhiteSpace())
      return WhitelistingLocalization.ProcessListInvalidTooltip;

    var processList = ProcessUserInput(UserInput);
    // One bad entry invalidates the whole input. For example, the prefix followed by "[a" fails to
    // compile, so it is an error.
    var anyError = processList
      .Any(name => name.StartsWith(ProcessLogic.RegexPrefix)
        ? !IsValidRegEx(name.Remove(0, ProcessLogic.RegexPrefix.Length))
        : !IsValidProcessName(name));
    
    return anyError ? WhitelistingLocalization.ProcessListInvalidTooltip : null;
  }

  private bool IsValidRegEx(string regex)
  {
    if (regex.IsNullOrWhiteSpace())
      return false;

    try
    {
      // The Regex constructor throws ArgumentException for an invalid pattern; the instance itself
      // is discarded.
      _ = new Regex(regex);
    }
    catch (System.ArgumentException) { return false; }

    return true;
  }

  private bool IsValidProcessName(string name)
  {
    return name.Intersect(Path.GetInvalidFileNameChars()).IsEmpty();
  }

  public IEnumerable<string> ProcessList
  {
    get
    {
      if (!HasValidationErrors && !UserInput.IsNullOrEmpty())
        return ProcessUserInput(UserInput);

      return System.Array.Empty<string>();
    }
  }

  private static IEnumerable<string> ProcessUserInput(string input)
  {
    // Splits only on Environment.NewLine, trims each entry and drops duplicates. For example,
    // "a.exe" + NewLine + " a.exe " yields the single entry "a.exe".
    return input
      .Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries)
      .Select(e => e.Trim())
      .Distinct();
  }

  public string UserInput
  {
    get => userInput;
    set => SetProperty(ref userInput, value);
  }
}
