/*
 * Presents tab items as the TabPage role, routing every action through the selectable-item helper
 * and translating Title, Selected and Index to WPF property names.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    internal sealed class WpfTabPage : WpfRole
    {
        public static WpfTabPage Instance { get; } = new WpfTabPage();
        public override Role Role { get { return Role.TabPage; } }
        /// <summary>
        /// Every action name, not just Select, goes to InvokeActionOnSelectable instead of
        /// base.InvokeAction.
        /// </summary>
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	return InvokeActionOnSelectable( element, name, args );
        }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            switch( roleAttributeName.ToUpperInvariant() )
            {
            	case "TITLE":
            	{
            		return "Header";
                }
            	case "SELECTED":
            	{
            		return "IsSelected";
                }
            	// Index resolves to whatever name DepoHelperCore.RxItemIndexPropertyName holds
            	// rather than a fixed literal.
            	case "INDEX":
            	{
            		return DepoHelperCore.RxItemIndexPropertyName;
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
