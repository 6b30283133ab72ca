/*
 * Returns the assemblies that match a given search pattern string.
 */
namespace Ranorex.Libs.LightInject
{
    using System.Collections.Generic;
    using System.Reflection;

    internal interface IAssemblyLoader
    {
        IEnumerable<Assembly> Load(string searchPattern);
    }
}
