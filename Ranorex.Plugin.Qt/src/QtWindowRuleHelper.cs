/*
 * Decides from a Win32 window class name whether the window belongs to a Qt application. Qt5 and
 * Qt6 names are matched by prefix together with a required substring, and Qt4 names by exact
 * match.
 */
using NLog;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Core.WinApi;
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
    internal static class QtWindowRuleHelper
    {
        private const string Qt5ClassPrefix = "Qt5";
        private const string Qt6ClassPrefix = "Qt6";
        private const string Qt5ClassMiddle = "QWindow";

        /// <summary>
        /// Names not starting with 'Q' are rejected at once. A Qt5 or Qt6 prefix must be combined
        /// with "QWindow" somewhere in the name, so "Qt5QWindowIcon" passes but "Qt5Foo" fails. Qt4
        /// names must equal a list entry exactly, so "QWidgetX" fails.
        /// </summary>
        public static bool IsQtClassName(string className)
        {
            if (string.IsNullOrEmpty(className) || className[0] != 'Q')
            {
                return false;
            }

            return
                (
                    (className.StartsWith(Qt5ClassPrefix) || className.StartsWith(Qt6ClassPrefix)) &&
                    className.Contains(Qt5ClassMiddle)
                )
                || Qt4WindowClasses.Contains(className);
        }

        static readonly IList<String> Qt4WindowClasses = new[]
        {
            "QWidget",
            "QGLWidget",
            "QWidgetOwnDC",
            "QToolTip",
            "QTool",
            "QPopup"
        };
    }
}
