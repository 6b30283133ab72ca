/*
 * Pairs a property with the service type that is resolved for it.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Reflection;

    internal class PropertyDependency
    {
        public Type ServiceType { get; set; }

        public PropertyInfo Property { get; set; }
    }
}
