/*
 * Lists the property dependencies of a given type.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;

    internal interface IPropertyDependencySelector
    {
        IEnumerable<PropertyDependency> Execute(Type type);
    }
}
