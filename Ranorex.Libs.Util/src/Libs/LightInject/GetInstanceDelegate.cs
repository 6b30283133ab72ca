/*
 * Delegate that builds a service instance from an argument array.
 */
namespace Ranorex.Libs.LightInject
{
    internal delegate object GetInstanceDelegate(object[] args);
}
