/*
 * Marks elements that host another UI technology as Foreign: HwndHost and its subclasses,
 * IWin32Window implementers, and types matched against the CEF whitelist in ConfigDefaults.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using static Ranorex.Libs.ConfigDefaults;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ForeignTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject depo)
        {
            // HwndHost and IWin32Window must be found here, because CefSharp and Winforms are treated as foreign technologies
            if (depo is HwndHost)
                return RanorexRole.Foreign;

            if (depo is IWin32Window)
                return RanorexRole.Foreign;

            // An entry matches case-insensitively anywhere inside the full name of the type or of
            // its direct base type; e.g. an entry Browser would match a type My.App.BrowserView.
            // Deeper ancestors are not checked.
            if (Ranorex.Libs.ConfigDefaults.CefDefaults.WpfFullTypeWhiteListDefaults.Any(f =>
            {
                Type t = depo.GetType();
                return t.FullName.IndexOf(f, StringComparison.OrdinalIgnoreCase) != -1 ||
                       t.BaseType.FullName.IndexOf(f, StringComparison.OrdinalIgnoreCase) != -1;
            })
            )
                return RanorexRole.Foreign;
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new ForeignTypeRule();
    }
}
