/*
 * Serves FlowDocument elements (the role map registers it for the FlowDocument selection under
 * Text) as the Text role. Reading or writing the Text attribute goes through the remote object's
 * Document XAML, Select is refused, and all other attributes and actions fall through to WpfRole.
 */
using System;
using System.Windows;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
	internal sealed class WpfDocument : WpfRole
	{
		public static WpfDocument Instance { get; } = new WpfDocument();
		public override Role Role { get { return Role.Text; } }
		
        public override object GetAttributeValue(WpfCoreFlavorElement element, string name)
        {
        	// Names are matched after ToUpperInvariant, so 'Text', 'text' and 'TEXT' all take the
        	// XAML path.
        	switch( name.ToUpperInvariant() )
        	{
        	case "TEXT":
        		// InlineUIContainer text has to be retrieved via GetXaml()
        		return (
        			element
	        			.WpfRemoteObject
	        				.Remote
	        					.GetXaml( "Document" )
        		).UnwrapWpf<string>();
            default:
            	return base.GetAttributeValue( element, name );
        	}
        }
        
        public override void SetAttributeValue(WpfCoreFlavorElement element, string name, object value)
        {
        	switch( name.ToUpperInvariant() )
        	{
        	case "TEXT":
				// A non-string value becomes null through 'as' and is handed to SetXaml as null.
				element
	        		.WpfRemoteObject
	        			.Remote
	        				.SetXaml( "Document", value as string )
						.UnwrapWpf<Unit>();
        		break;
			default:
			    base.SetAttributeValue( element, name, value );
				break;
        	}
        }
        
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	switch( name.ToUpperInvariant() )
        	{
        	case "SELECT":
        		// Thrown rather than delegated, so Select never reaches the base action.
        		throw new RanorexException( "Method Select() is not available for type " + element.WpfRemoteObject.ShortTypeName );
            default:
            	return base.InvokeAction( element, name, args );
        	}
        }
	}
}
