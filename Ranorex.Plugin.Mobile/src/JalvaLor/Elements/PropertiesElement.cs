/*
 * Bundles one element's raw property dictionary with its own Id and its ParentId, both extracted
 * once through the platform converter at construction, so elements can later be linked into a
 * parent/child tree.
 */
using System.Collections.Generic;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// Wraps <see cref="MobileFlavorElement"/>s's properties along with other information
    /// such as Id and parentId.
    /// </summary>
    internal sealed class PropertiesElement
    {
        public PropertiesElement(Dictionary<string, object> properties, IPlatformRanorexConversion converter)
        {
            Properties = properties;
            // Id and ParentId are computed only here; later changes to Properties do not update
            // them.
            Id = converter.GetElementId(properties);
            ParentId = converter.GetParentId(properties);
        }

        public long Id
        {
            get;
            private set;
        }

        public long ParentId
        {
            get;
            private set;
        }

        public Dictionary<string, object> Properties
        {
            get;
            private set;
        }
    }
}
