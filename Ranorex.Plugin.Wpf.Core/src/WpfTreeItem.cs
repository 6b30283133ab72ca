/*
 * Presents tree view items as the TreeItem role, routing all actions through the selectable-item
 * helper. It translates Text, Checked, Selected and Expanded to Header, IsChecked, IsSelected and
 * IsExpanded.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    internal sealed class WpfTreeItem : WpfRole
    {
        public static WpfTreeItem Instance { get; } = new WpfTreeItem();
        public override Role Role { get { return Role.TreeItem; } }
        /// <summary>
        /// Every action name goes to InvokeActionOnSelectable, bypassing base.InvokeAction.
        /// </summary>
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	return InvokeActionOnSelectable( element, name, args );
        }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            // Matching is case-insensitive; e.g. 'expanded' yields 'IsExpanded', and unknown names
            // are returned unchanged.
            switch( roleAttributeName.ToUpperInvariant() )
            {
            	case "TEXT":
            	{
            		return "Header";
                }
            	case "CHECKED":
            	{
            		return "IsChecked";
                }
            	case "SELECTED":
            	{
            		return "IsSelected";
                }
            	case "EXPANDED":
            	{
            		return "IsExpanded";
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
