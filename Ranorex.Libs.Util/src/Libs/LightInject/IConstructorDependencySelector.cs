/*
 * Lists the constructor dependencies of a given constructor.
 */
namespace Ranorex.Libs.LightInject
{
    using System.Collections.Generic;
    using System.Reflection;

    internal interface IConstructorDependencySelector
    {
        IEnumerable<ConstructorDependency> Execute(ConstructorInfo constructor);
    }
}
