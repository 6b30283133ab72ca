/*
 * Creates .NET Core Windows Forms elements beneath a UIA element whose class is WindowsFormsHost.
 * For each element in the state's bucket that has a nonzero native window handle, it builds a
 * WinForms element from a win32 wrapper of that handle. Successful elements are inserted at the
 * front of the result in bucket order, each with its limitations. When a build fails, its
 * limitations go onto the bucket element instead.
 */
using Ranorex.Core;
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
  public class WinFormsCoreWpfHostRule : LineageGlueRule
  {
    public WinFormsCoreWpfHostRule() : base("winforms_core_wpfhost",
                                             $"Creates elements for .NET Core Windows Forms controls that are hosted by a WPF Core application.",
                                             UiaFlavor.Instance.Name,
                                             WinFormsCoreFlavor.FlavorName,
                                             Action.Create,
                                             new string[0],
                                             new [] { "uia_child" })
    {
    }

    public override void Execute(GlueRuleExecutionState state)
    {
      var uiaFlavorElement = state.SourceFlavorElement as UiaFlavorElement;
      if (uiaFlavorElement != null && uiaFlavorElement.ClassName == "WindowsFormsHost")
      {
        // An Elementlist preserves ordering whereas a dictionary doesn't, so use a list :-)
        var resultElements = new List<KeyValuePair<WinFormsCoreFlavorElement, IList<TechnologyLimitation>>>();
        foreach (var resolvedElement in state.Bucket)        
        {
          var uia = resolvedElement.As<UIAutomation>();
          if (uia != null)
          {
            var nativeWindowHandle = uia.NativeWindowHandle;
            // A zero handle means there is no native window to wrap, so that element is skipped.
            if (nativeWindowHandle != 0)
            {
              var fe = WinFormsCoreFlavorElement.FromWin32Element(new Win32FlavorElement(new IntPtr(nativeWindowHandle)),
                                                                         out var limitations);
              if (fe != null)
              {
                resultElements.Add(new KeyValuePair<WinFormsCoreFlavorElement, IList<TechnologyLimitation>>(fe, limitations));
              }
              else
              {
                resolvedElement.Limitations.AddRange(limitations);
              }
            }
          }
        }
        // Inserting at positions 0, 1, 2 and so on places the new elements ahead of the existing
        // ones while keeping their bucket order.
        var i = 0;
        foreach (var resultElement in resultElements)
        {
          state.InsertElement(i++, resultElement.Key, out var element);
          element.Limitations.AddRange(resultElement.Value);
        }
      }
    }
  }
}
