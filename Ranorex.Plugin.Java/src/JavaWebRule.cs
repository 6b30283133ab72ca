using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// This glue rule adds the Java applet that a web page embeds (applet, object or embed tag) as
    /// child of the web element.
    /// </summary>
    public class JavaWebRule : LineageGlueRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JavaWebRule"/> class.
        /// </summary>
        public JavaWebRule()
            : this("java_web_applets", "web")
        {
        }

        /// <summary>
        /// Initializes the rule for the web elements of the given web flavor.
        /// </summary>
        protected JavaWebRule(string name, string webFlavorName)
            : base(name, "Creates the Java applets embedded in web pages.", webFlavorName, "java",
                   LineageGlueRule.Action.Create)
        {
        }

        /// <summary>
        /// Looks for the native applet window under the element's center and asks the agent of its
        /// process for the applet.
        /// </summary>
        /// <param name="state">The state of the rule processing pipeline.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            var tag = (state.SourceElement.GetAttributeValue("tagname") as string ?? string.Empty).ToLowerInvariant();
            if (tag != "applet" && tag != "object" && tag != "embed")
                return;

            var rect = state.SourceElement.ScreenRectangle;
            var center = rect.Location + new Size(rect.Width / 2, rect.Height / 2);
            var hwnd = Win32.WindowFromPoint(center, false);
            if (hwnd == System.IntPtr.Zero || !Win32Flavor.GetClassName(hwnd).StartsWith("SunAwt"))
                return;

            var window = new Win32FlavorElement(hwnd);
            var proxy = JavaProxy.Create(window.ProcessId);
            if (proxy == null)
                return;

            string[] clazzes;
            var applet = proxy.InvokeGetAwtApplet(hwnd.ToInt32(), out clazzes);
            if (applet != null)
                state.AddElement(new AwtWindowFlavorElement(applet, clazzes, window));
        }
    }
}
