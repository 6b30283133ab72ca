using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Describes the type, properties and methods of dependency object instances.
    /// </summary>
    internal interface ITypeDescriber
    {
        WpfPropertyDescription[] GetLocalWpfPropertiesOf(DependencyObject depo);

        WpfMethodInfo[] GetAvailableMethods(DependencyObject depo);

        string GetFullTypeNameOf(DependencyObject depo);

        WpfType GetWpfTypeOf(DependencyObject depo);
    }
}
