/*
 * Checks connectivity by pinging a fixed address once and turning the PingCompleted event into a
 * task. Each call passes a fresh TaskCompletionSource as the ping's user state, and the handler
 * reads it back to complete it. If RXC_NETWORK_NO_INTERNET is set to any value, the result is
 * false without a ping. One Ping serves all calls, and Ping rejects a new SendAsync while one is
 * pending, so calls on one instance must not overlap.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Network
{
    public sealed class SinglePingInternetConnectionChecker : IInternetConnectionChecker
    {
        private readonly Name probingAddress;
        private readonly Ping ping;

        public SinglePingInternetConnectionChecker(Name probingAddresses)
        {
            this.probingAddress = probingAddresses.CheckNotNull("probingAddresses");
            this.ping = new Ping();
            // Subscribed once here; every send on this Ping reports through this handler.
            this.ping.PingCompleted += HandlePingCompleted;
        }

        public void Dispose()
        {
            this.ping.Dispose();
        }

        public Task<bool> HasInternetConnectionAsync()
        {
            // Check local environment variable to indicate no internet
            if (Environment.GetEnvironmentVariable("RXC_NETWORK_NO_INTERNET") != null)
                return Task.FromResult(false);

            var tcs = new TaskCompletionSource<bool>();
            this.ping.SendAsync(this.probingAddress.Value, tcs);
            return tcs.Task;
        }

        private void HandlePingCompleted(object sender, PingCompletedEventArgs e)
        {
            var tcs = (TaskCompletionSource<bool>)e.UserState;

            if (e.Cancelled) {
                // A cancelled ping yields a cancelled task, and an error yields a faulted one,
                // rather than false.
                tcs.TrySetCanceled();
                return;
            }

            if (e.Error != null) {
                tcs.TrySetException(e.Error);
                return;
            }

            // Only a successful reply counts as connected.
            tcs.TrySetResult(e.Reply != null && e.Reply.Status == IPStatus.Success);
        }
    }
}
