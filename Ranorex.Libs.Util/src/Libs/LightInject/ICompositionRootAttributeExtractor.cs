/*
 * Reads the CompositionRootTypeAttribute entries declared on an assembly.
 */
namespace Ranorex.Libs.LightInject
{
    using System.Reflection;

    internal interface ICompositionRootAttributeExtractor
    {
        CompositionRootTypeAttribute[] GetAttributes(Assembly assembly);
    }
}
