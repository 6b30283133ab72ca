/*
 * Extends the type description of a group's leader with the properties described for DepoGroup,
 * delegating both lookups to the wrapped DepoStaticTypeDescriber. Distinct removes descriptions
 * that compare equal under the description type's own equality.
 */
using System;
using System.Linq;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Describes the types of groups: the leader's type, with the group's own dependency properties added.
    /// </summary>
    internal sealed class DogStaticTypeDescriber : IStaticTypeDescriber
    {
        private readonly DepoStaticTypeDescriber std;

        public DogStaticTypeDescriber(DepoStaticTypeDescriber std)
        {
            this.std = std;
        }

        public WpfPropertyDescription[] GetPropertiesOf(Type type)
        {
            return std.GetPropertiesOf(type).Concat(std.GetPropertiesOf(typeof(DepoGroup))).Distinct().ToArray();
        }

        public WpfTypeInfo CreateBasicWpfTypeInfo(WpfType wpfType)
        {
            var leaderInfo = std.CreateBasicWpfTypeInfo(wpfType);
            // The lineage and the methods are the leader's, unchanged; only the property list is
            // extended.
            return new WpfTypeInfo(
                leaderInfo.TypeLineage,
                leaderInfo.Properties.Concat(std.GetPropertiesOf(typeof(DepoGroup))).Distinct().ToArray(),
                leaderInfo.Methods);
        }
    }
}
