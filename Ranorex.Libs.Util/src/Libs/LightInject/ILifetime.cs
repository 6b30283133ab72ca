/*
 * Returns an instance for a scope, given a function that creates one.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    internal interface ILifetime
    {
        object GetInstance(Func<object> createInstance, Scope scope);
    }
}
