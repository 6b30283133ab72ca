/*
 * Pairs a constructor parameter with the service type that is resolved for it.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Reflection;

    internal class ConstructorDependency
    {
        public Type ServiceType { get; set; }

        public ParameterInfo Parameter { get; set; }
    }
}
