/*
 * Answers a remote Reconnect request by validating its arguments, then scheduling the device's
 * asynchronous reconnect on a one-shot timer. The timer fires once after 3000 ms because its
 * period is Timeout.Infinite.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using NLog;

using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
    [ExcludeFromCodeCoverage]
    internal class ReconnectRequestHandler : RequestEventHandlerBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly static ParamsContract argumentsContract = new ParamsContract();

        public const string ActionName = "Reconnect";

        /// <summary>
        /// Kept so the callback can dispose the timer. A second Execute before the callback runs
        /// replaces this reference.
        /// </summary>
        private Timer timer;

        public override void Execute(MobileDevice device, params object[] arguments)
        {
            argumentsContract.Validate(arguments);
            // do the reconnect in a thread, because it will drop the current
            // request.
            timer = new Timer(Reconnect, device, 3000, Timeout.Infinite);
        }

        private void Reconnect(object d)
        {
            var device = (MobileDevice) d;
            device.ReconnectAsync();
            timer.Dispose();
        }
    }
}
