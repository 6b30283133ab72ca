namespace Ranorex.Libs.LightInject
{
    using System;

    internal interface IServiceRegistry
    {
        IServiceRegistry Register<TService, TImplementation>()
            where TImplementation : TService;

        /// <summary>
        /// The lifetime decides whether an instance is shared.
        /// </summary>
        IServiceRegistry Register<TService, TImplementation>(ILifetime lifetime)
            where TImplementation : TService;

        IServiceRegistry Register<TService>();

        IServiceRegistry RegisterInstance<TService>(TService instance);

        /// <summary>
        /// The factory builds each instance when it is asked for; a name sets a named registration.
        /// </summary>
        IServiceRegistry Register<TService>(Func<IServiceFactory, TService> factory, string serviceName = "");

        /// <summary>
        /// Runs processor on each new instance of a registration that predicate selects.
        /// </summary>
        IServiceRegistry Initialize(Func<ServiceRegistration, bool> predicate, Action<IServiceFactory, object> processor);
    }
}
