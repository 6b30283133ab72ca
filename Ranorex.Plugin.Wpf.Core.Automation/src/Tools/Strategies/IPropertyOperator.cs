/*
 * Declares read and write operations on a dependency object for each kind of property, each
 * addressed by name. Reads return the value or a WpfError, and writes return Unit on success, so
 * both outcomes come back as a Res value.
 */
using System.Windows;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Reads and writes the dependency, instance, synthetic and XAML properties of dependency objects.
    /// </summary>
    internal interface IPropertyOperator
    {
        /// <summary>
        /// A plain boolean, unlike the other members, which report their outcome through Res.
        /// </summary>
        bool IsAlive(DependencyObject depo);

        Res<object, WpfError> GetDependencyPropertyValue(DependencyObject depo, string name);

        Res<Unit, WpfError> SetDependencyPropertyValue(DependencyObject depo, string name, object value);

        Res<object, WpfError> GetInstancePropertyValue(DependencyObject depo, string name);

        Res<Unit, WpfError> SetInstancePropertyValue(DependencyObject depo, string name, object value);

        Res<object, WpfError> GetSyntheticPropertyValue(DependencyObject depo, string name);

        Res<Unit, WpfError> SetSyntheticPropertyValue(DependencyObject depo, string name, object value);

        Res<string, WpfError> GetXaml(DependencyObject depo, string name);

        Res<Unit, WpfError> SetXaml(DependencyObject depo, string name, string value);
    }
}
