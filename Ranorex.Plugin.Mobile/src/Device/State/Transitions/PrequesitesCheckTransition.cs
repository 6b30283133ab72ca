/*
 * Step between NotConnected and ConnectingToDevice. Execute only logs and returns a fresh state
 * with no channels: ConnectingToDevice when building up, and NotConnected otherwise.
 */
namespace Ranorex.Plugin.Mobile.Device.State.Transitions
{
    using System;

    internal class PrequesitesCheckTransition : IDeviceStateTransition
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler<TransitionExecuteAsyncCompletedEventArgs>
            ExecuteAsyncCompleted = delegate { };

        public IDeviceState Execute(IDeviceState currentState, TransitionDirection direction)
        {
            logger.Trace("Executing prerequisites check.");
            if (direction != TransitionDirection.BuildUp)
            {
                return new DeviceState(DeviceStateId.NotConnected);
            }

            return new DeviceState(DeviceStateId.ConnectingToDevice);
        }

        private void FireExecuteAsyncCompleted(DeviceState resultState)
        {
            ExecuteAsyncCompleted(
                this,
                new TransitionExecuteAsyncCompletedEventArgs(resultState, null));
        }
    }
}
