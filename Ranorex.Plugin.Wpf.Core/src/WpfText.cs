/*
 * Presents TextBlock elements as the Text role, translating only Caption to Text and SelectionText
 * to SelectedText.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfText : WpfRole
    {
        public static WpfText Instance { get; } = new WpfText();
        public override Role Role { get { return Role.Text; } }
        /// <summary>
        /// Case-insensitive; Text itself passes through unchanged, so Caption and Text both resolve
        /// to the Text property.
        /// </summary>
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            switch( roleAttributeName.ToUpperInvariant() )
            {
            	case "CAPTION":
            	{
            		return "Text";
                }
            	case "SELECTIONTEXT":
            	{
            		return "SelectedText";
                }
                default:
                {
                    return roleAttributeName;
                }
            }
        }
    }
}
