using System;
using System.Windows.Input;

using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Extensions
{
    /// <summary>
    /// Provides common operations on command types
    /// </summary>
    public static class CommandExtensions
    {
        /// <summary>
        /// Extension trough command.CanExecute(null)
        /// </summary>
        /// <param name="command">Target command</param>
        /// <returns>CanExecute result</returns>
        public static Boolean CanExecute(this ICommand command)
        {
            // Queries with a null parameter; typed commands that cast it to a value type throw.
            return command.CheckNotNull(nameof(command)).CanExecute(null);
        }

        /// <summary>
        /// Extension trough command.Execute(null)
        /// </summary>
        /// <param name="command">Target command</param>
        public static void Execute(this ICommand command)
        {
            // Runs even when CanExecute is false; use TryExecute to honour it.
            command.Execute(null);
        }

        /// <param name="command">Target command</param>
        /// <returns>Try to execute. Silently fails otherwise and returns false</returns>
        public static Boolean TryExecute(this ICommand command)
        {
            // Uses a null parameter, matching the single-argument CanExecute extension.
            return TryExecute(command,null);
        }

        /// <summary>
        /// Tries to execute the command, silently fails otherwise.
        /// </summary>
        /// <param name="command">Target command</param>
        /// <param name="parameter">Parameter passed</param>
        public static Boolean TryExecute(this ICommand command, Object parameter)
        {
            // Only a false CanExecute is silent; exceptions thrown by Execute still propagate to
            // the caller.
            if(command.CanExecute(parameter))
            {
                command.Execute(parameter);
                return true;
            }

            return false;
        }
    }
}
