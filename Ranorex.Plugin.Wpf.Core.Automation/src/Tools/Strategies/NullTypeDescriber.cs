/*
 * A null-object describer that ignores its argument and returns fixed empty results, so callers
 * need no null check. Instance is a shared static one.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Describes nothing: the describer for a missing dependency object.
    /// </summary>
    internal sealed class NullTypeDescriber : ITypeDescriber
    {
        public static readonly ITypeDescriber Instance = new NullTypeDescriber();

        public WpfPropertyDescription[] GetLocalWpfPropertiesOf(DependencyObject depo)
        {
            return NullStaticTypeDescriber.NoProperties;
        }

        public WpfMethodInfo[] GetAvailableMethods(DependencyObject depo)
        {
            return NullStaticTypeDescriber.NoMethods;
        }

        public string GetFullTypeNameOf(DependencyObject depo)
        {
            // The type name is null rather than empty, while the WPF type is WpfType.Empty, so
            // callers must handle both forms.
            return null;
        }

        public WpfType GetWpfTypeOf(DependencyObject depo)
        {
            return WpfType.Empty;
        }
    }
}
