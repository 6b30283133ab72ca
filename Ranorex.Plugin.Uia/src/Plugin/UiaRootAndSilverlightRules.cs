/*
 * Adds the UI Automation desktop root as the starting element when a rule execution has produced
 * nothing yet, and declares two Silverlight rules that differ only in name, one mode string and
 * the name array they pass to their shared base.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    public class UiaRootRule : UiaBaseRule
    {
        public UiaRootRule()
            : base(
                "uia_root",
                "Creates root elements if needed.",
                null,
                UiaFlavor.name,
                LineageGlueRule.Action.Create,
                new [] { "win32_root_windows" },
                null
            ) {}

        protected override void ExecuteUia(GlueRuleExecutionState state)
        {
            // Only an empty bucket gets the root; if earlier work already put elements there,
            // nothing is added.
            if (state.Bucket.Count == 0)
            {
#pragma warning disable CS0618 // This usage (almost) exclusively targets outdated WPF 3/4 controls which don't work with RootWalker or TreeWalker
                AutomationElement root = AutomationElement.RootElement;
                if (root != null)
                {
#pragma warning restore CS0618
                    // The focus-changed handler is refreshed just before the root element enters
                    // the bucket, and only when a root was obtained.
                    UiaPlugin.UpdateFocusChangedEventHandler();
                    state.AddElement(new UiaFlavorElement(root, null));
                }
            }
        }
    }

    public class UiaSilverlightWebRule : UiaSilverlightBaseRule
    {
        internal const string NAME = "uia_silverlight_web";

        public UiaSilverlightWebRule() : base(NAME, "web", new [] { "web_object_child_elements" }) { }
    }

    public class UiaSilverlightChromeWebRule : UiaSilverlightBaseRule
    {
        internal const string NAME = "uia_silverlight_chrome_web";

        public UiaSilverlightChromeWebRule() : base(NAME, "chromeweb", new string[0]) { }
    }
}
