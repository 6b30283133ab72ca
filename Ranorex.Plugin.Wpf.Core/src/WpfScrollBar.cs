/*
 * A scroll bar role. It works out the Style attribute from the shape of the element's rectangle
 * and maps MinValue, MaxValue and PageSize onto WPF's Minimum, Maximum and LargeChange.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfScrollBar : WpfRole
    {
        public static WpfScrollBar Instance { get; } = new WpfScrollBar();
        public override Role Role { get { return Role.ScrollBar; } }
        public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
        {
        	switch( name.ToUpperInvariant() )
        	{
        	case "STYLE":
				// Style is null only when the element is both invisible and disabled.
				if( !element.Visible && !element.Enabled )
					return null;
				
        		var rect = element.ElementRectangle;
        		
        		// Requires strictly more than twice the other side: 200x20 is Horizontal, 20x200
        		// is Vertical, and 30x40 or 40x20 is Custom.
        		if( rect.Width > 2 * rect.Height )
        			return Role.ScrollBarStyle.Horizontal;
        		else if( rect.Height > 2 * rect.Width )
        			return Role.ScrollBarStyle.Vertical;
        		else
        			return Role.ScrollBarStyle.Custom;
	        }
	        
        	return base.GetAttributeValue( element, name );
        }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            // Names are matched ignoring case; any other name passes through unchanged.
            switch( roleAttributeName.ToUpperInvariant() )
            {
                case "MINVALUE":
                {
                    return "Minimum";
                }
                case "MAXVALUE":
                {
                    return "Maximum";
                }
                case "PAGESIZE":
                {
                    return "LargeChange";
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
