/*
 * Runs the Qt plug-in's window glue rule against a real top-level window created in this test
 * process. The window is registered under the class name a Qt 5 application uses. The plug-in's
 * settings are registered first, default plug-ins are suppressed, and the rule's Warn to Fatal log
 * messages are captured in memory. The test then executes the one QtWindowRule from the plug-in's
 * rule list on that window. It checks three things: the logged injection failure, an empty result
 * bucket, and the single Qt limitation placed on the element.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NLog;
using NLog.Config;
using NLog.Targets;
using Ranorex.Core;
using Ranorex.Plugin;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class QtWindowRuleTests
    {
        /// <summary>
        /// Matches the Win32 window procedure signature, so it can be marshalled as lpfnWndProc.
        /// </summary>
        delegate IntPtr WndProc(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sequential layout mirrors WNDCLASSEXW field by field. Reordering or removing a field
        /// would shift every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct WNDCLASSEX
        {
            public int cbSize, style;
            public WndProc lpfnWndProc;
            public int cbClsExtra, cbWndExtra;
            public IntPtr hInstance, hIcon, hCursor, hbrBackground;
            public string lpszMenuName, lpszClassName;
            public IntPtr hIconSm;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern ushort RegisterClassExW(ref WNDCLASSEX windowClass);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern IntPtr CreateWindowExW(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll", ExactSpelling = true)]
        static extern IntPtr DefWindowProcW(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool DestroyWindow(IntPtr hwnd);

        /// <summary>
        /// Kept in a static field so the delegate is never collected while windows of the class
        /// still call through its marshalled function pointer.
        /// </summary>
        static readonly WndProc defaultProcedure = (hwnd, message, wParam, lParam) => DefWindowProcW(hwnd, message, wParam, lParam);

        /// <summary>A top-level window of this process with the class name a Qt 5 application gives its windows.</summary>
        static IntPtr CreateQtWindow()
        {
            var windowClass = new WNDCLASSEX
            {
                cbSize = Marshal.SizeOf(typeof(WNDCLASSEX)),
                lpfnWndProc = defaultProcedure,
                lpszClassName = "Qt5QWindowIcon"
            };
            // The result is ignored. A second registration of the same class name in this process
            // fails, but the class from the first one stays usable.
            RegisterClassExW(ref windowClass);
            // No parent and no owner make the window top-level. Style 0 and a 100 by 100 size are
            // all the rule needs.
            return CreateWindowExW(0, windowClass.lpszClassName, "Qt application", 0, 0, 0, 100, 100,
                IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        [Fact]
        public void TheQtWindowRuleOfTheRuleListInjectsIntoTheWindowsProcessAndEndsAtTheInjectionsError()
        {
            // the test process plays the Qt application; the rule runs behind the licence refusal: the plug-in's
            // initialization registers its settings, and the flavors are not registered with the element engine
            var plugin = new QtPlugin();
            // The plug-in's configuration parameters must be registered before the rule reads any
            // of its settings.
            foreach (var param in plugin.ConfigurationParams)
                Configuration.Register(param);
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qt"));
            // Only the plug-in created here is involved, not the default set.
            PluginManager.Instance.SuppressLoadingOfDefaultPlugins = true;
            var log = new MemoryTarget { Layout = "${message}" };
            // An existing NLog configuration is extended rather than replaced. The rule only
            // captures messages from the logger named after QtWindowRule.
            var logging = LogManager.Configuration ?? new LoggingConfiguration();
            logging.AddRule(LogLevel.Warn, LogLevel.Fatal, log, typeof(QtWindowRule).FullName);
            LogManager.Configuration = logging;

            var hwnd = CreateQtWindow();
            try
            {
                Element window;
                using (FlavorElement.__ForTestingOnly__DisableFlavorCheck())
                    window = new Element(CacheId.Create(), null, new Win32FlavorElement(hwnd), Role.Unknown, new Capability[0], null,
                        "win32", null, -1, new TechnologyLimitationList(), null, null);
                // The state describes a Create action with the window as its source element.
                var state = new GlueRuleExecutionStateImpl(window, LineageGlueRule.Action.Create);
                state.SetSourceElement(window);

                // Single requires the plug-in's glue rules to hold exactly one QtWindowRule.
                plugin.GlueRules.OfType<QtWindowRule>().Single().Execute(state);

                // no Qt automation answers in the process, the core's access of this bitness injects, and the
                // native injector is not there: the rule logs that, tries once more and marks the window
                Assert.Contains(log.Logs, m => m.StartsWith("Could not create IDotNetThingy in AUT: LoadLibrary failed: "));
                // An empty bucket means the rule produced no elements for the window.
                Assert.Empty(state.Bucket);
                // The window must carry exactly one limitation, and it must be the Qt one.
                Assert.Equal(CoreResourcesLimitationWarnings.QTLimitation, window.Limitations.Single().Message);
            }
            finally
            {
                // Only the window is destroyed. The class stays registered for the rest of the
                // process.
                DestroyWindow(hwnd);
            }
        }
    }
}
