/*
 * Presents menu items as the MenuItem role, turning Select into checking a checkable item and
 * mapping the Text and Checked role attributes to Header and IsChecked.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfMenuItem : WpfRole
    {
        public static WpfMenuItem Instance { get; } = new WpfMenuItem();
        public override Role Role { get { return Role.MenuItem; } }
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	switch( name.ToUpperInvariant() )
        	{
        	// A null IsCheckable reading counts as false via ??, so only items reporting true get
        	// IsChecked set to true.
        	case "SELECT":
        		// must also be able to select "checkable" menu items
                if( element.WpfRemoteObject.Get<bool?>( "IsCheckable" ) ?? false )
                {
                    element.WpfRemoteObject.Set( "IsChecked", true );
                }
                // Returns null in both cases without calling the base Select, so a non-checkable
                // item is left as it was.
                return null;
            default:
            	return base.InvokeAction( element, name, args );
        	}
        }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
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
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
