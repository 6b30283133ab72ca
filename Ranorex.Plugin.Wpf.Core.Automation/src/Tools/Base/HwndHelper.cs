/*
 * Walks the native window chains above the Win32 window that hosts a WPF element. One method
 * follows the parent chain through GetParent, the other follows the owner chain through GW_OWNER.
 * Wrap turns the zero handle these calls return at the end of a chain into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core.Contracts;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin.Wpf.Core.Tools.Base
{
    internal static class HwndHelper
    {
        public static IEnumerable<IntPtr> GetParentWindowHandles( DependencyObject depo )
        {
            // An element with no presentation source, or with a source that is not an HwndSource,
            // gives an empty sequence.
            if( PresentationSource.FromDependencyObject( depo ) is HwndSource hwndSrc )
            {
                // Skip(1) drops the first unfolded element.
                return Seq.Unfold( Wrap( hwndSrc.Handle ), x => Wrap( NativeMethods.GetParent( x ) ) ).Skip( 1 );
            }
            return Enumerable.Empty<IntPtr>();
        }

        public static IEnumerable<IntPtr> GetOwningWindowHandles( DependencyObject depo )
        {
            if( PresentationSource.FromDependencyObject( depo ) is HwndSource hwndSrc )
            {
                return Seq.Unfold( Wrap( hwndSrc.Handle ), x => Wrap( NativeMethods.GetWindow( x, GetWindow_Cmd.GW_OWNER ) ) ).Skip( 1 );
            }
            return Enumerable.Empty<IntPtr>();
        }

        public static IntPtr? Wrap( IntPtr x ) => x != IntPtr.Zero ? (IntPtr?)x : null;
    }
}
