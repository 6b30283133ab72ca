/*
 * Wraps a remote WPF request so that a call on a dead element fails before it is sent. An error
 * showing that the element or its dispatcher is gone marks the element dead for later calls.
 */
using System;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Runs remote requests of zombieable objects and marks them dead when their element is gone.
    /// </summary>
    internal static class ZombieableExtensions
    {
        public static T WithZombieCheck<T>(this IZombieable self, Func<Res<T, WpfError>> request, ZombieCheckOptions options = ZombieCheckOptions.Default)
        {
            if (self.IsDead)
            {
                // A dead object never sends the request.
                if (options == ZombieCheckOptions.IgnoreErrors) return default(T);
                throw new JustDiedException("The WPF element is no longer alive.");
            }

            Res<T, WpfError> result = request();
            if (result.IsOk) return result.Unwrap();

            WpfError error = result.Err.Value;
            // Only these two error cases count as death; any other error leaves the object alive.
            bool died = error.Error == WpfErrorCase.UnknownHandle || error.Error == WpfErrorCase.DispatcherClosing;
            if (died) self.SetDead();

            // IgnoreErrors swallows every error, including a death that was just recorded.
            if (options == ZombieCheckOptions.IgnoreErrors) return default(T);
            if (died && options == ZombieCheckOptions.ThrowJustDiedException) throw new JustDiedException(error.ToString());
            // Remaining errors go to Check; default is returned only if Check returns.
            error.Check();
            return default(T);
        }
    }
}
