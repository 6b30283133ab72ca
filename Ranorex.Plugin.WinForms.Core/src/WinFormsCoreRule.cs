/*
 * Replaces native win32 elements with .NET Core Windows Forms elements. Execute delegates to
 * ExecuteInternal, which converts the source to a win32 element and continues only if its class
 * name starts with "windowsforms" (in any case) or its parent already belongs to the WinForms Core
 * flavor, and the class is not SysHeader32. It then builds a WinForms element, adds it to the
 * state and attaches any reported limitations. A missing file disables the whole flavor; any other
 * failure is only logged.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Ranorex.Core;

namespace Ranorex.Plugin
{
  /// <summary>
  /// This rule replaces elements from the native window flavor with ones from the WinForms flavor
  /// It replaces all elements which class name starts with "windowsform" as these are the ones we want to interact with.
  /// </summary>
  public class WinFormsCoreRule : LineageGlueRule
  {
    private const string WINFORMS_CLASSNAME = "windowsforms";
    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    public WinFormsCoreRule() : base("winforms_core", "Replaces native window elements with .NET Core Windows Forms elements.", "win32", WinFormsCoreFlavor.FlavorName, Action.Replace)
    {
    }

    public override void Execute(GlueRuleExecutionState state)
    {
      try
      {
        ExecuteInternal(state, Name);
      }
      catch(FileNotFoundException fileNotFoundException)
      {
        // Turning the flavor off stops WinForms Core handling for later elements too, not just for
        // this one; other exceptions only leave the current element as a win32 element.
        WinFormsCoreFlavor.Instance.Enabled = false;
        logger.Warn(fileNotFoundException, $"Could not find required file for executing WinFormsCoreRule rule: {fileNotFoundException.FileName}. WinFormsCore flavor disabled.");
      }
      catch(Exception ex)
      {
        logger.Warn(ex, "Failed to execute WinFormsCoreRule. Falling back to Win32 element.");
      }
    }

    internal static bool IsFiltered(Win32FlavorElement replaceCandidate)
    {
      if (replaceCandidate.ClassName == "SysHeader32")
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// NoInlining keeps this body in its own method, so the types it references are resolved when
    /// it is compiled at the call inside Execute's try block, where a FileNotFoundException can be
    /// caught.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ExecuteInternal(GlueRuleExecutionState state, string ruleName)
    {
      state.SkipRule(ruleName);
      var win32FlavorElement = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
      if (win32FlavorElement == null)
      {
        return;
      }
      // Example: a "WindowsForms10.BUTTON" window passes on its class name alone, while a child
      // whose class is "Edit" passes only if its parent is already a WinForms Core element.
      if (!LooksLikeWinFormsClassName(win32FlavorElement) && !IsParentWinFormsElement(state))
      {
        return;
      }

      if (IsFiltered(win32FlavorElement))
      {
        return;
      }

      // Create new winforms element
      var flavorElement = WinFormsCoreFlavorElement.FromWin32Element(win32FlavorElement, out var limitations);

      Element resultElement;
      if (flavorElement != null)
      {
        state.AddElement(flavorElement, out resultElement);
      }
      else
      {
        // When no WinForms element could be built, the source element is kept and the limitations
        // are attached to it instead.
        resultElement = (Element)state.SourceElement;
      }

      // Attach the limitations to the resulting element
      foreach (var limitation in limitations)
      {
        resultElement.Limitations.Add(limitation);
      }
    }

    static bool LooksLikeWinFormsClassName(Win32FlavorElement candidate)
      => candidate.ClassName.StartsWith(WINFORMS_CLASSNAME, StringComparison.OrdinalIgnoreCase);

    static bool IsParentWinFormsElement(GlueRuleExecutionState state)
    {
      var parent = state.SourceElement.Parent;
      return parent != null && parent.FlavorName == WinFormsCoreFlavor.FlavorName;
    }
  }
}
