using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Libs.WinApi;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Helper methods for retrieving data about <see cref="IntPtr"/> handles.
    /// </summary>
    internal static class HwndHelper
    {
        #region Public interface
        /// <summary>
        /// Gets the parent windows as an enumeration for the given dependency object.
        /// This follows the WinApi parent chain up to the top.
        ///
        /// For WPF controls this means reaching the window that hosts the WPF controls.
        /// </summary>
        /// <param name="depo">The depencency object to get the windows for.</param>
        /// <returns>An enumeration of low level windows handles.</returns>
        public static IEnumerable<IntPtr> GetParentWindowHandles(DependencyObject depo)
        {
            // Only elements hosted in an HwndSource have a native window; any other presentation
            // source or none yields an empty sequence.
            var source = PresentationSource.FromDependencyObject(depo) as HwndSource;

            if (source == null)
            {
                return Enumerable.Empty<IntPtr>();
            }

            // Unfold keeps calling GetParent until it returns zero, which Wrap turns into null to
            // end the sequence. Skip(1) drops the host window itself, so the result starts with
            // its parent.
            return Seq.Unfold(
                    Wrap(source.Handle),
                    x => Wrap(NativeMethods.GetParent(x)))
                      .Skip(1); // skip itself
        }
        
        /// <summary>
        /// Gets the owning windows as an enumeration for the given dependency object.
        /// This follows the WinApi owner chain up to the top.
        ///
        /// For WPF controls this means reaching the window that hosts the WPF controls.
        /// </summary>
        /// <param name="depo">The dependency object to get the windows for.</param>
        /// <returns>An enumeration of low level windows handles.</returns>
        public static IEnumerable<IntPtr> GetOwningWindowHandles(DependencyObject depo)
        {
            var source = PresentationSource.FromDependencyObject(depo) as HwndSource;

            if (source == null)
            {
                return Enumerable.Empty<IntPtr>();
            }

            // Same as the parent chain but follows GW_OWNER, which links owned popups and dialogs
            // to their owner instead of their parent.
            return Seq.Unfold(
                    Wrap(source.Handle),
                    x => Wrap(NativeMethods.GetWindow(x, GetWindow_Cmd.GW_OWNER)))
                      .Skip(1); // skip itself
        }

        /// <summary>
        /// Wraps a potential <see cref="IntPtr.Zero"/> value into an option.
        /// </summary>
        /// <param name="x">The value to wrap.</param>
        /// <returns>The wrapped value.</returns>
        public static IntPtr? Wrap(IntPtr x)
        {
            // Zero is the native "no window" value; mapping it to null is what ends the unfolds
            // above.
            return x == IntPtr.Zero ? null : (IntPtr?)x;
        }
        #endregion
    }
}
