using System;

namespace Ranorex.Mvvm.Commands
{
    /// <summary>
    /// Returned by InvalidateWhen, so the watched property names can follow.
    /// </summary>
    public interface ICommandInvalidationBuilder<out TCommand>
    {
        TCommand Changes(params String[] filter);
    }
}
