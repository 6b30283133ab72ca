/*
 * Presents label elements as the Text role, refusing Select with an exception and pointing both
 * the Caption and Text role attributes at the WPF Content property.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfLabel : WpfRole
    {
        public static WpfLabel Instance { get; } = new WpfLabel();
        public override Role Role { get { return Role.Text; } }
        public override object InvokeAction(WpfCoreFlavorElement element, string name, object[] args)
        {
        	switch( name.ToUpperInvariant() )
        	{
        	case "SELECT":
        		throw new RanorexException( "Method Select() is not available for type " + element.WpfRemoteObject.ShortTypeName );
            default:
            	return base.InvokeAction( element, name, args );
        	}
        }
        /// <summary>
        /// Case-insensitive: 'caption' and 'Text' both become 'Content', while any other name, e.g.
        /// 'Foo', is returned exactly as given rather than via the base translation.
        /// </summary>
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            switch( roleAttributeName.ToUpperInvariant() )
            {
                case "CAPTION":
                {
                    return "Content";
                }
                case "TEXT":
                {
                    return "Content";
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
