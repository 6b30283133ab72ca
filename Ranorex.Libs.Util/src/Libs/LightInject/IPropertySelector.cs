/*
 * Chooses which properties of a given type are returned.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    internal interface IPropertySelector
    {
        IEnumerable<PropertyInfo> Execute(Type type);
    }
}
