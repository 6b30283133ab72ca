// Stand-in for the native Qt bridge (Rxqt) of the Qt injector, originally native code of the mixed-mode injector
// assembly: it binds the Qt libraries of the application, installs the hook that runs the injector's pipe setup and
// holds the bridge's widget, QtQuick and WebKit automation tables. No Qt library is bound here: the tables are empty
// and installing refuses.
using System;

namespace Ranorex.QtInjector
{
    internal static class Rxqt
    {
        internal static object qtWidgetAutomation;
        internal static object qtQuickAutomation;
        internal static object qtWebkitAutomation;

        internal static void InstallQtPipe(string qtLibPath)
        {
            throw new NotSupportedException("The native Qt bridge is not available: no Qt libraries of '" + qtLibPath + "' can be bound.");
        }

        internal static Exception NotBound()
        {
            return new NotSupportedException("The native Qt bridge is not available: no Qt library is bound in this process.");
        }
    }
}
