/*
 * Builds one network module factory over the registry, cast to a service container, and registers
 * it as the INetworkModuleFactory instance.
 */
using Ranorex.Dex.Components.Network;

// ReSharper disable once CheckNamespace
namespace Ranorex.Dex.Components.Network
{
  public sealed class Bootstrap
  {
    public static void Register(LightInject.IServiceRegistry serviceRegistry)
    {
      var factory = new NetworkModuleFactoryCore((LightInject.IServiceContainer)serviceRegistry);

      serviceRegistry.RegisterInstance<INetworkModuleFactory>(factory);
    }
  }
}
