/*
 * A unit that adds its service registrations to a given registry.
 */
namespace Ranorex.Libs.LightInject
{
    internal interface ICompositionRoot
    {
        void Compose(IServiceRegistry serviceRegistry);
    }
}
