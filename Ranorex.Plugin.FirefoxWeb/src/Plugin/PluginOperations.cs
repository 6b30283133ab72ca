/*
 * Hooks the native point lookup for browser windows. It picks a plugin child window, lets the
 * caller build DOM elements for it, and aborts the native search in favour of a hierarchy search
 * when one of them is visible at the point.
 */
using Ranorex.Core;
using Ranorex.Core.WinApi;
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin
{
   public static partial class PluginOperations
   {
      public static void CreateDoms(Action<IntPtr, IList<FlavorElement>> createConcreteDoms, Func<IntPtr, bool> childWindowFilter, Win32Flavor.GetChildLineageFromPointExtensionEventArgs e)
      {
         var elements = new List<FlavorElement>();
         var pluginTargetHwnd = IntPtr.Zero;

         var extensionFormsRootHwnd = e.FlavorElement.Handle;

         // Enumeration stops at the first child window the filter accepts; if none is accepted,
         // the root window itself is used.
         Win32.EnumChildWindows(extensionFormsRootHwnd, (hwnd, state) =>
         {
            if (childWindowFilter(hwnd))
            {
               pluginTargetHwnd = hwnd;
               return false; // stop enumeration
            }

            return true; // enumerate repeatedly
         }, false);

         if (pluginTargetHwnd == IntPtr.Zero) pluginTargetHwnd = extensionFormsRootHwnd;

         createConcreteDoms(pluginTargetHwnd, elements);

         if (elements.Count == 0) return;

         // A popup root window never aborts the search, so its children are left to the native
         // lookup.
         foreach (var element in elements)
         {
            // if root window is a popup then ignore children
            if ((Win32.GetWindowStyle(extensionFormsRootHwnd) & WindowStyles.WS_POPUP) != WindowStyles.WS_POPUP)
            {
               if (element.ElementRectangle.Contains(e.ScreenLocation) && element.Visible)
               {
                  e.AbortRefineMode = FindRefineMode.SearchHierarchy;
                  e.Abort = true;
                  return;
               }
            }
         }
      }
   }
}
