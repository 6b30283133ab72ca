/*
 * Provides an emitter and turns the built method into a delegate.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    internal interface IMethodSkeleton
    {
        IEmitter GetEmitter();

        Delegate CreateDelegate(Type delegateType);
    }
}
