/*
 * Presents tooltips as the ToolTip role, reading their Text role attribute from the WPF Content
 * property.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfToolTip : WpfRole
    {
        public static WpfToolTip Instance { get; } = new WpfToolTip();
        public override Role Role { get { return Role.ToolTip; } }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            // Unlike the sibling roles, other names go on to the base translation instead of being
            // returned as given.
            if(roleAttributeName.ToUpperInvariant() == "TEXT")
            	return "Content";
            else
            	return base.TranslateAttributeName( roleAttributeName );
        }
    }
}
