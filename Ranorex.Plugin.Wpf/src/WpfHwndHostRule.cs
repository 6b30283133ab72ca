/*
 * Glue rule that gives a WPF HwndHost its hosted native window. It skips WebView2 hosts. It reads
 * the host's Handle property remotely and adds a Win32 element for that handle under the WPF
 * element. The constructor lists wpf_children, the name WpfChildrenRule uses.
 */
using Ranorex.Core;
using Ranorex.Plugin.Wpf;
using System.Linq;

namespace Ranorex.Plugin
{
    internal sealed class WpfHwndHostRule : LineageGlueRule
    {
        public WpfHwndHostRule()
            : base("wpf_hwndhost",
                "Creates elements for native windows that are hosted " +
                "by a WPF application.",
                Constants.WpfCategoryName, Constants.Win32CategoryName,
                Action.Create, new[]
                {
                    "wpf_children"
                }, new string[0])
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            if (state.SourceFlavorElement is not WpfFlavorElement wpfFlavorElement)
            {
                return;
            }

            // TypeLineage covers base types too, so any HwndHost subclass qualifies; WebView2 is
            // excluded even though it also derives from HwndHost.
            if (!wpfFlavorElement.WpfRemoteObject.TypeLineage
                    .Contains(typeof(System.Windows.Interop.HwndHost).FullName)
                || wpfFlavorElement.WpfRemoteObject.TypeLineage
                    .Contains("Microsoft.Web.WebView2.Wpf.WebView2"))
            {
                return;
            }

            // The current tree build configuration is pushed to the remote side before the
            // property read.
            wpfFlavorElement.WpfRemoteObject.Remote.WpfAutomation.TreeBuildConfiguration
                = WpfConfiguration.GetTreeBuildConfiguration();
            var rawHandle = wpfFlavorElement.WpfRemoteObject
                .Remote.GetInstancePropertyValue("Handle");

            // Anything that does not unwrap to a SerializableIntPtr, such as a failed read, ends
            // the rule without adding an element.
            if (WpfResult.UnwrapWpf(rawHandle) is not SerializableIntPtr ptr)
            {
                return;
            }

            var element = new Win32FlavorElement(ptr.ToIntPtr());
            state.AddElement(element);
        }
    }
}
