/*
 * Runs callbacks on the WPF dispatcher thread that owns an object and turns exceptions from them
 * into error results instead of letting them escape. The single-callback overload marshals one
 * function. The batch overload runs a preparation step and then a list of functions in one
 * dispatcher round trip, returning one result per function. The handle overload resolves a window
 * handle to its root visual and then delegates to the single-callback overload. Dispatcher.Invoke
 * is synchronous, so every overload blocks its caller until the work has finished on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Contracts = Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Base
{
  internal static class DipoHelper
  {
    #region Dispatcher Methods
    public static Contracts.Res<TResult, WpfError> DispatchOn<TResult>(DispatcherObject dipo, Func<Contracts.Res<TResult, WpfError>> func)
    {
      if (dipo == null) throw new ArgumentNullException("dipo");
      if (func == null) throw new ArgumentNullException("func");
      if (dipo.Dispatcher == null)
      {
        throw new InvalidOperationException("DispatcherObject does not have an attached Dispatcher.");
      }

      // The try sits inside the lambda so that exceptions from func become error results on the UI
      // thread rather than propagating out of Invoke. A null from Invoke is reported as a
      // DispatcherClosing error.
      return dipo.Dispatcher.Invoke(() =>
      {
        try { return func(); }
        catch (Exception e) { return WpfResult.ErrorFrom<TResult>(e); }
      }) ?? WpfResult.ErrorFrom<TResult>(WpfErrorCase.DispatcherClosing, string.Empty);
    }

    public static IEnumerable<Contracts.Res<TResult, WpfError>> DispatchOn<TResult>(DispatcherObject dipo, Func<object> beforeExecuteFuncs, IEnumerable<Func<Contracts.Res<TResult, WpfError>>> funcs)
    {
      if (dipo == null) throw new ArgumentNullException("dipo");
      if (funcs == null) throw new ArgumentNullException("funcs");
      if (dipo.Dispatcher == null)
      {
        throw new InvalidOperationException("DispatcherObject does not have an attached Dispatcher.");
      }

      var results = new List<Contracts.Res<TResult, WpfError>>();

      dipo.Dispatcher.Invoke(new Action(() =>
      {
        try
        {
          // The return value of the preparation step is discarded, and its exceptions are
          // swallowed so the functions below still run.
          beforeExecuteFuncs();
        }
        catch { }

        // Each function has its own try, so a failure records an error at that function's position
        // and later functions still run; the results keep the order of funcs.
        foreach (var func in funcs)
        {
          try
          {
            results.Add(func());
          }
          catch (Exception e)
          {
            results.Add(WpfResult.ErrorFrom<TResult>(e));
          }
        }
      }));

      // Invoke has returned by this point, so the list is already complete.
      return results;
    }

    public static Contracts.Res<TResult, WpfError> DispatchOn<TResult>(IntPtr hwnd, Func<Visual, Contracts.Res<TResult, WpfError>> func)
    {
      if (hwnd == IntPtr.Zero) throw new ArgumentOutOfRangeException("hwnd");
      if (func == null) throw new ArgumentNullException("func");

      // FromHwnd yields null for a handle that no WPF HwndSource hosts. Unlike the other
      // overloads, lookup failures here return error results instead of throwing.
      var hwndSource = HwndSource.FromHwnd(hwnd);
      if (hwndSource == null)
      {
        return WpfResult.ErrorFrom<TResult>(WpfErrorCase.UnknownWindowsHandle, string.Empty);
      }

      var dipo = hwndSource.RootVisual;
      if (dipo == null)
      {
        return WpfResult.ErrorFrom<TResult>(WpfErrorCase.UnknownWindowsHandle, string.Empty);
      }

      if (dipo.Dispatcher == null)
      {
        return WpfResult.ErrorFrom<TResult>(WpfErrorCase.InvalidApplicationState, string.Empty);
      }

      // The closure hands the resolved root visual to func, which then runs on that visual's own
      // dispatcher.
      return DispatchOn(dipo, () => func(dipo));
    }
    #endregion
  }
}
