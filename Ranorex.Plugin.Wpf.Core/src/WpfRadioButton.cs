/*
 * Presents radio buttons as the RadioButton role, implementing Select by setting IsChecked and
 * mapping Text and Checked to the WPF Content and IsChecked properties.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfRadioButton : WpfRole
    {
        public static WpfRadioButton Instance { get; } = new WpfRadioButton();
        public override Role Role { get { return Role.RadioButton; } }
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	switch( name.ToUpperInvariant() )
        	{
        	// Select only ever sets IsChecked to true, never false, and returns null without
        	// reaching the base action.
        	case "SELECT":
                element.WpfRemoteObject.Set( "IsChecked", true );
                return null;
            default:
            	return base.InvokeAction( element, name, args );
        	}
        }
        /// <summary>
        /// Case-insensitive; names other than Text and Checked are returned unchanged.
        /// </summary>
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            switch( roleAttributeName.ToUpperInvariant() )
            {
                case "TEXT":
                {
                    return "Content";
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
