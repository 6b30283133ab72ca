/*
 * Runs the composition root named by the given type.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    internal interface ICompositionRootExecutor
    {
        void Execute(Type compositionRootType);
    }
}
