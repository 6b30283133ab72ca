using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Helper methods for handling Dispatchers and DispatcherObjects.
    /// </summary>
    internal static class DipoHelper
    {
        #region Public interface
        /// <summary>
        /// Uses a dispatcher object to work with an object using the correct thread context.
        /// This method is usually used for <see cref="DependencyObject"/>s.
        ///
        /// Supplies exception handling to wrap exceptions into <see cref="Err"/>s.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="dipo">The dispatcher object.</param>
        /// <param name="func">The function to perform which can produce a result.</param>
        /// <returns>The result of the invocation of <paramref name="func"/>.</returns>
        public static Res<TResult, WpfError> DispatchOn<TResult>(DispatcherObject dipo, Func<TResult> func)
        {
            // The plain result is wrapped so an exception from func is caught by the overload
            // below and comes back as an error result.
            return DispatchOn(dipo, () => WpfResult.From(func()));
        }

        /// <summary>
        /// Uses a dispatcher object to work with an object using the correct thread context.
        /// This method is usually used for <see cref="DependencyObject"/>s.
        ///
        /// Supplies exception handling to wrap exceptions into <see cref="Err"/>s.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="dipo">The dispatcher object.</param>
        /// <param name="func">The function to perform.</param>
        /// <returns>The result of the invocation of <paramref name="func"/>.</returns>
        public static Res<TResult, WpfError> DispatchOn<TResult>(DispatcherObject dipo, Func<Res<TResult, WpfError>> func)
        {
            // Argument and dispatcher checks throw, since they are caller errors rather than
            // failures of the work itself.
            if (dipo == null)
            {
                throw new ArgumentNullException("dipo");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            if (dipo.Dispatcher == null)
            {
                throw new InvalidOperationException("DispatcherObject does not have an attached Dispatcher.");
            }

            // Dispatcher.Invoke blocks until the delegate has run on the dispatcher's thread; when
            // called from that thread it runs the delegate directly.
            object tmp = dipo.Dispatcher.Invoke(new Func<Res<TResult, WpfError>>(() =>
            {
                // Exceptions are caught on the dispatcher thread so they never reach its message
                // loop or escape Invoke; the caller only ever sees a result.
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    return WpfResult.ErrorFrom<TResult>(ex);
                }
            }), new object[0]);

            // dispatch result is null when the dispatcher it runs on closes while
            // trying to dispatch our delegate onto it
            if (tmp == null)
            {
                return WpfResult.ErrorFrom<TResult>(
                    WpfErrorCase.DispatcherClosing,
                    string.Empty);
            }
            else
            {
                // The delegate only ever returns a Res of this type, so a non-null result always
                // casts.
                return (Res<TResult, WpfError>)tmp;
            }
        }

        /// <summary>
        /// Uses a dispatcher object to work with an object using the correct thread context.
        /// This method is usually used for <see cref="DependencyObject"/>s.
        ///
        /// Supplies exception handling to wrap exceptions into <see cref="Err"/>s.
        /// </summary>
        /// <param name="dipo">The dispatcher object.</param>
        /// <param name="func">The action to perform.</param>
        /// <returns>The result of the invocation of <paramref name="func"/>.</returns>
        public static Res<Unit, WpfError> DispatchOn(DispatcherObject dipo, Action func)
        {
            if (dipo == null)
            {
                throw new ArgumentNullException("dipo");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            if (dipo.Dispatcher == null)
            {
                throw new InvalidOperationException("DispatcherObject does not have an attached Dispatcher.");
            }

            // Same pattern as the function overload, with Nil standing for success of an action
            // that has no value.
            object tmp = dipo.Dispatcher.Invoke(new Func<Res<Unit, WpfError>>(() =>
            {
                try
                {
                    func();

                    return WpfResult.Nil();
                }
                catch (Exception ex)
                {
                    return WpfResult.ErrorFrom<Unit>(ex);
                }
            }), new object[0]);

            // dispatch result is null when the dispatcher it runs on closes while
            // trying to dispatch our delegate onto it
            if (tmp == null)
            {
                return WpfResult.ErrorFrom<Unit>(
                    WpfErrorCase.DispatcherClosing,
                    string.Empty);
            }
            else
            {
                // A non-null result here is always the Res the delegate built, so the cast cannot
                // fail.
                return (Res<Unit, WpfError>)tmp;
            }
        }

        /// <summary>
        /// Uses the root visual of a window to work with a window.
        /// This method is used for windows only.
        /// </summary>
        /// <typeparam name="TResult">The return type.</typeparam>
        /// <param name="hwnd">The hwnd.</param>
        /// <param name="func">The function to invoke.</param>
        /// <returns>The return value.</returns>
        public static Res<TResult, WpfError> DispatchOn<TResult>(IntPtr hwnd, Func<Visual, Res<TResult, WpfError>> func)
        {
            if (hwnd == IntPtr.Zero)
            {
                throw new ArgumentOutOfRangeException("hwnd");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // FromHwnd gives null for a handle that has no HwndSource in this process, which
            // includes a window that has already been closed.
            var source = HwndSource.FromHwnd(hwnd);

            // this is to handle the window closing case
            if (source == null)
            {
                return WpfResult.ErrorFrom<TResult>(
                    WpfErrorCase.UnknownWindowsHandle,
                    string.Empty);
            }

            // A source can exist without content, so a missing root visual is treated the same as
            // an unknown handle.
            var vis = source.RootVisual;

            if (vis == null)
            {
                return WpfResult.ErrorFrom<TResult>(
                    WpfErrorCase.UnknownWindowsHandle,
                    string.Empty);
            }

            // Checked here so this overload reports an error result instead of the throw the
            // dispatcher-object overload would raise.
            if (vis.Dispatcher == null)
            {
                return WpfResult.ErrorFrom<TResult>(
                    WpfErrorCase.InvalidApplicationState,
                    string.Empty);
            }

            // The root visual supplies the dispatcher, so func runs on the thread that owns the
            // window.
            return DispatchOn(vis, () => func(vis));
        }
        #endregion
    }
}
