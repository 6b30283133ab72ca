using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// This glue rule turns the native top-level windows of Java applications (AWT/Swing, SWT and
    /// JavaFX) into Java windows, asking the agent inside the JVM for the window's Java object.
    /// </summary>
    public class JavaWindowRule : LineageGlueRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaWindowRule"/> class.
        /// </summary>
        public JavaWindowRule()
            : base("java_window", "Replaces the native windows of Java applications by Java windows.", "win32", "java",
                   LineageGlueRule.Action.Replace)
        {
        }

        /// <summary>
        /// Replaces a native Java window by the Java window the agent of its process reports. Windows
        /// of processes without an answering agent stay as they are.
        /// </summary>
        /// <param name="state">The state of the rule processing pipeline.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            var window = state.SourceFlavorElement as Win32FlavorElement;
            if (window == null)
                return;

            var className = window.ClassName;
            var isAwt = className.StartsWith("SunAwt", StringComparison.Ordinal);
            var isSwt = className.StartsWith("SWT_Window", StringComparison.Ordinal);
            var isFx = className.StartsWith("GlassWndClass", StringComparison.Ordinal);
            if (!isAwt && !isSwt && !isFx)
                return;
            // In SWT legacy mode SWT windows are automated through MSAA and Win32.
            if (isSwt && Configuration.Current.Get<bool>("plugins.java.swtlegacymode"))
                return;

            var proxy = JavaProxy.Create(window.ProcessId);
            if (proxy == null)
                return;

            string[] clazzes;
            var hwnd = window.Handle.ToInt32();
            if (isAwt)
            {
                var jow = proxy.InvokeGetAwtWindow(hwnd, out clazzes) ?? proxy.InvokeGetAwtApplet(hwnd, out clazzes);
                if (jow != null)
                    state.AddElement(new AwtWindowFlavorElement(jow, clazzes, window));
            }
            else if (isSwt)
            {
                var jow = proxy.InvokeGetSwtWindow(hwnd, out clazzes);
                if (jow != null)
                    state.AddElement(new SwtWindowFlavorElement(jow, clazzes, window));
            }
            else
            {
                var jow = proxy.InvokeGetFxWindow(hwnd, out clazzes);
                if (jow != null)
                    state.AddElement(new FxWindowFlavorElement(jow, clazzes, window));
            }
        }
    }
}
