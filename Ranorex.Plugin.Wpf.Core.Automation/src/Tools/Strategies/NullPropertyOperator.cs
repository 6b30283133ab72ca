/*
 * Stands in as the property operator for a null object. IsAlive is false, and every get or set
 * returns an UnknownProperty error carrying the requested name, whatever arguments it is given. A
 * null object therefore behaves like an object that lacks every property.
 */
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using DependencyObjectHandle = System.Windows.DependencyObject;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class NullPropertyOperator : IPropertyOperator
    {
        /// <summary>
        /// Holds no state, so one shared instance serves every call.
        /// </summary>
        public static readonly IPropertyOperator Instance = new NullPropertyOperator();

        public bool IsAlive(DependencyObjectHandle depo)
        {
            return false;
        }

        /// <summary>
        /// The depo argument is ignored, so a non-null object passed here still gets the error.
        /// </summary>
        public Res<object, WpfError> GetDependencyPropertyValue(DependencyObjectHandle depo, string name)
        {
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<Unit, WpfError> SetDependencyPropertyValue(DependencyObjectHandle depo, string name, object value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<object, WpfError> GetInstancePropertyValue(DependencyObjectHandle depo, string name)
        {
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<Unit, WpfError> SetInstancePropertyValue(DependencyObjectHandle depo, string name, object value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<object, WpfError> GetSyntheticPropertyValue(DependencyObjectHandle depo, string name)
        {
            return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<Unit, WpfError> SetSyntheticPropertyValue(DependencyObjectHandle depo, string name, object value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<string, WpfError> GetXaml(DependencyObjectHandle depo, string name)
        {
            return WpfResult.ErrorFrom<string>(WpfErrorCase.UnknownProperty, name);
        }

        public Res<Unit, WpfError> SetXaml(DependencyObjectHandle depo, string name, string value)
        {
            return WpfResult.ErrorFrom<Unit>(WpfErrorCase.UnknownProperty, name);
        }
    }
}
