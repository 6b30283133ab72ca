using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    internal sealed class WpfListItem : WpfRole
    {
        public static WpfListItem Instance { get; } = new WpfListItem();
        public override Role Role { get { return Role.ListItem; } }
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	return InvokeActionOnSelectable( element, name, args );
        }
        public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
        {
        	if( name.ToUpperInvariant() == "TEXT" )
        	{
        		// CAUTION: Necessary override to address red frame flickering during selection;
        		// applies to list item of list box, not combo box
        		
        		// if list item does just contain text block (for whatever reasons)
        		// we return contained text, because this is what is expected
        		var text = GetTextFromSingleTextBlockChild( element );
        		if( text != null )
        			return text;
        		
        		// if list item does not just contain text block
        		// we leave determining text to visual tree or whatever
        		return TakeStringableOrNull( element.WpfRemoteObject.Get( "Content" ) );
        	}
        	
        	return base.GetAttributeValue( element, name );
        }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            switch( roleAttributeName.ToUpperInvariant() )
            {
            	case "TEXT":
            	{
            		return "Content";
                }
            	case "SELECTED":
            	{
            		return "IsSelected";
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
