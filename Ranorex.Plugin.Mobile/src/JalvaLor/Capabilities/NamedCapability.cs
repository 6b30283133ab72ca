/*
 * Creates a capability named by the given string, which is also its display name, with an empty
 * description and no actions or attributes.
 */
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.JalvaLor.Capabilities
{
    internal sealed class NamedCapability : Capability
    {
        public NamedCapability(string name)
            : base(name, name, "", null, false, new List<ActionDescriptor>(), new List<AttributeDescriptor>())
        {
        }
    }
}
