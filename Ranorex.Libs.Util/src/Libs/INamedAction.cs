/*
 * Interface for a named asynchronous action with a CanExecute check, whose Execute overloads can
 * also take error and progress callbacks.
 */
namespace Ranorex.Libs
{
    using System;
    using System.Threading.Tasks;
    using Ranorex.Common.Types;

    internal interface INamedAction
    {
        Name Name { get; }

        Func<bool> CanExecute { get; }

        Task Execute();

        Task Execute(Action<string, Exception> error);

        Task Execute(Action<string, Exception> error, Action<int, string> progress);
    }
}
