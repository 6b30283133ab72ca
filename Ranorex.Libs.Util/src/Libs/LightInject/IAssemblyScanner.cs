/*
 * Scans an assembly and registers its types in a service registry; one overload also takes a
 * lifetime factory and a registration filter.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Reflection;

    internal interface IAssemblyScanner
    {
        void Scan(Assembly assembly, IServiceRegistry serviceRegistry, Func<ILifetime> lifetime,
            Func<Type, Type, bool> shouldRegister);

        void Scan(Assembly assembly, IServiceRegistry serviceRegistry);
    }
}
