/*
 * Presents ListView elements as the List role and keeps the base behaviour apart from one
 * attribute rename.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal sealed class WpfList : WpfRole
    {
        public static WpfList Instance { get; } = new WpfList();
        public override Role Role { get { return Role.List; } }
        internal override string TranslateAttributeName(string roleAttributeName)
        {
            // Only SelectedItemIndex, in any casing, becomes SelectedIndex; other names pass
            // unchanged.
            if(roleAttributeName.ToUpperInvariant() == "SELECTEDITEMINDEX")
            	return "SelectedIndex";
            else
            	return roleAttributeName;
        }
    }
}
