/*
 * Provides two Form role implementations for WPF windows, and both report Active as visible and
 * focused, return no AppIcon and treat Close as a no-op. The role map uses WpfSlimForm for the
 * plain Form passthrough and WpfForm for the Custom Window selection. WpfForm adds a State
 * attribute converted to and from WindowState, plus Resize and Move actions writing Width, Height,
 * Left and Top. Its Activate handles visibility and focus itself.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>
    /// For certain use cases this class is preferred over regular <see cref="Ranorex.Plugin.WpfForm"/>.
    /// </summary>
    internal sealed class WpfSlimForm : WpfRole
    {
        public static WpfSlimForm Instance { get; } = new WpfSlimForm();
        public override Role Role { get { return Role.Form; } }
        public override EnsureVisibleBehaviorType EnsureVisibleBehaviorType { get { return EnsureVisibleBehaviorType.TargetOnly; } }

        public override object  GetAttributeValue(WpfCoreFlavorElement element, string name)
        {
        	switch( name.ToUpperInvariant() )
        	{
	        	case "APPICON":
	        	{
	        		return null;
	        	}
	        	
	        	// Each value is read back through this method, which sends these names to the
	        	// base. A null or non-bool reading counts as false, and && skips the IsFocused
	        	// read when the window is not visible.
	        	case "ACTIVE":
	        	{
	        		return
	        			(GetAttributeValue( element, "IsVisible" ) as bool? ?? false)
	        			&&
	        			(GetAttributeValue( element, "IsFocused" ) as bool? ?? false);
	        	}
	        	
	        	default:
	        	{
	        		return base.GetAttributeValue( element, name );
	        	}
        	}
        }
        
        public override object  InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	switch( name.ToUpperInvariant() )
        	{
	        	// Returns null without calling the base, so nothing is done to the window.
	        	case "CLOSE":
	        	{
	        		return null;
	        	}
	        	
	        	// Unlike WpfForm, this breaks instead of returning, so after EnsureVisible the
	        	// base InvokeAction also runs Activate and its result is returned.
	        	case "ACTIVATE":
	        	{
	        		// just ensure visible
	        		element.EnsureVisible();
	        		break;
	        	}
	        	
	        	default:
	        	{
	        		break;
	        	}
        	}
        	
        	return base.InvokeAction( element, name, args );
        }
    }

    internal sealed class WpfForm : WpfRole
    {
        public static WpfForm Instance { get; } = new WpfForm();
        public override Role Role { get { return Role.Form; } }
        public override EnsureVisibleBehaviorType EnsureVisibleBehaviorType { get { return EnsureVisibleBehaviorType.TargetOnly; } }

        public override object  GetAttributeValue(WpfCoreFlavorElement element, string name)
        {
        	switch( name.ToUpperInvariant() )
        	{
	        	// WindowState is read through the default branch. A missing or non-WindowState
	        	// value gives null, and a value Convert.From cannot map raises an exception naming
	        	// it.
	        	case "STATE":
	        	{
	        		var value = GetAttributeValue( element, "WindowState" ) as System.Windows.WindowState?;
	        		if( value == null )
	        			return null;
	        		
	        		var result = Convert.From( value );
	        		if( result == null )
	        			throw new RanorexException( "cannot convert enum value: " + value );
	        		return result;
	        	}
	        	
	        	case "APPICON":
	        	{
	        		return null;
	        	}
	        	
	        	case "ACTIVE":
	        	{
	        		return
	        			(GetAttributeValue( element, "IsVisible" ) as bool? ?? false)
	        			&&
	        			(GetAttributeValue( element, "IsFocused" ) as bool? ?? false);
	        	}
	        	
	        	default:
	        	{
	        		return base.GetAttributeValue( element, name );
	        	}
        	}
        }
        
        /// <summary>
        /// A value that is not a FormWindowState becomes null through 'as' before conversion. A
        /// null conversion result throws. A converted value is sent straight to the base under the
        /// name WindowState, bypassing this class's own switch.
        /// </summary>
        public override void    SetAttributeValue(WpfCoreFlavorElement element, string name, object value)
        {
        	if( name.ToUpperInvariant() == "STATE" )
        	{
        		var result = Convert.From( value as System.Windows.Forms.FormWindowState? );
        		if( result == null )
        			throw new RanorexException( "cannot convert enum value: " + value );
        		base.SetAttributeValue( element, "WindowState", result.Value );
        		return;
        	}
        	
        	base.SetAttributeValue( element, name, value );
        }
        
        public override object  InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	switch( name.ToUpperInvariant() )
        	{
	        	case "RESIZE":
	        	{
				    // Exactly two boxed int arguments are required; e.g. (800, 600) sets Width to
				    // 800.0 and then Height to 600.0, while a long or double argument fails the
				    // 'as int?' test and throws.
				    if( args.Length == 2 )
				    {
						var _newWidth = args[0] as int?;
						var _newHeight = args[1] as int?;
						
						if( _newWidth == null || _newHeight == null )
							throw new RanorexException( "invalid argument types" );
						
						SetAttributeValue( element, "Width", (double)_newWidth.Value );
						SetAttributeValue( element, "Height", (double)_newHeight.Value );
				    }
				    else
				    	throw new RanorexException( "invalid argument count" );
				    
				    
				    return null;
	        	}
	        	
	        	// Same argument rules as Resize, writing the first value to Left and the second to
	        	// Top, each as a double.
	        	case "MOVE":
	        	{
				    if( args.Length == 2 )
				    {
						var _newX = args[0] as int?;
						var _newY = args[1] as int?;
						
						if( _newX == null || _newY == null )
							throw new RanorexException( "invalid argument types" );
						
						SetAttributeValue( element, "Left", (double)_newX.Value );
						SetAttributeValue( element, "Top", (double)_newY.Value );
					}
					else
				    	throw new RanorexException( "invalid argument count" );
				    return null;
	        	}
	        	
	        	case "CLOSE":
	        	{
	        		return null;
	        	}
	        	
	        	// Returns null after EnsureVisible and Focus without calling the base action.
	        	case "ACTIVATE":
	        	{
	        		// just ensure visible and focused
	        		// (it is unclear, if window is able to receive focus if not visible,
	        		// neither of the two things can be ensured here)
	        		element.EnsureVisible();
	        		element.Focus();
	        		return null;
	        	}
	        	
	        	default:
	        	{
	        		break;
	        	}
        	}

        	return base.InvokeAction( element, name, args );
        }
    }
}
