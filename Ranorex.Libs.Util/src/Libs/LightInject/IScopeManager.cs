/*
 * Tracks the current Scope and begins or ends scopes for a service factory.
 */
namespace Ranorex.Libs.LightInject
{
    internal interface IScopeManager
    {
        Scope CurrentScope { get; set; }

        IServiceFactory ServiceFactory { get; }

        Scope BeginScope();

        void EndScope(Scope scope);
    }
}
