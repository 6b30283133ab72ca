/*
 * Stands in as a property operator that can do nothing: every get and set fails with an
 * UnknownProperty error carrying the requested name, and IsAlive answers false. The object passed
 * in is never read, so any input, null included, gives the same outcome. Callers receive the
 * failure as a returned Res value.
 */
using System;
using System.Windows;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class NullPropertyOperator : IPropertyOperator
    {
        public static readonly IPropertyOperator Instance = new NullPropertyOperator();
        /// <summary>
        /// False for every object, so each object counts as not alive here.
        /// </summary>
        public bool IsAlive(DependencyObject depo)
        {
            return false;
        }
        public Res<object, WpfError> GetDependencyPropertyValue(DependencyObject depo, string name)
        {
            // The error is UnknownProperty even for dependency properties, and the name goes into
            // it unchanged, so it may be null or empty.
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }
        public Res<Unit, WpfError> SetDependencyPropertyValue(DependencyObject depo, string name, object value)
        {
            // Setters change nothing and ignore the supplied value; only the error comes back.
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }
        public Res<object, WpfError> GetInstancePropertyValue(DependencyObject depo, string name)
        {
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }
        public Res<Unit, WpfError> SetInstancePropertyValue(DependencyObject depo, string name, object value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }
        public Res<object, WpfError> GetSyntheticPropertyValue(DependencyObject depo, string name)
        {
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }
        public Res<Unit, WpfError> SetSyntheticPropertyValue(DependencyObject depo, string name, object value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }
        /// <summary>
        /// XAML reads and writes fail the same way, keyed by name.
        /// </summary>
        public Res<String, WpfError> GetXaml(DependencyObject depo, string name)
        {
            return WpfResult.ErrorFrom<String>(WpfErrorCase.UnknownProperty, name);
        }
        public Res<Unit, WpfError> SetXaml(DependencyObject depo, string name, String value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }
    }
}
