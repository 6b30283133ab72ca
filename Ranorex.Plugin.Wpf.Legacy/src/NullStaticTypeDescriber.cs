/*
 * Describes every type as having no properties and no methods, with object as its whole lineage,
 * handing out shared empty arrays rather than new ones.
 */
using System;
using JetBrains.Annotations;
using static System.Reflection.BindingFlags;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class NullStaticTypeDescriber : IStaticTypeDescriber
    {
        [PropertyDescriptionConst]
        internal static readonly WpfPropertyDescription[] NoProperties = new WpfPropertyDescription[0];
        [MethodInfoConst]
        internal static readonly WpfMethodInfo[] NoMethods = new WpfMethodInfo[0];
        [NotNull]
        public static readonly IStaticTypeDescriber Instance = new NullStaticTypeDescriber();

        [PropertyDescriptionConst, NotNull]
        public WpfPropertyDescription[] GetPropertiesOf(Type type)
        {
            // Ignores type; each call returns the same zero-length array.
            return NoProperties;
        }

        [NotNull]
        public WpfTypeInfo CreateBasicWpfTypeInfo(WpfType wpfType)
        {
            // The lineage holds only object, whatever wpfType is given.
            return new WpfTypeInfo(new TypeLineage(new[] { typeof(object).ToWpfType() }), NoProperties, NoMethods);
        }
    }
}
