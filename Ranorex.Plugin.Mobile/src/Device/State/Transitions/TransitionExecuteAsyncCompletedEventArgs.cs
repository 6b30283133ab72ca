/*
 * Completion arguments for a transition run, with no error and not cancelled, carrying the
 * resulting state and an optional user token.
 */
namespace Ranorex.Plugin.Mobile.Device.State.Transitions
{
    using System.ComponentModel;

    internal class TransitionExecuteAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        public TransitionExecuteAsyncCompletedEventArgs(IDeviceState newState, object userState = null)
            : base(null, false, userState)
        {
            this.NewState = newState;
        }

        public IDeviceState NewState { get; private set; }
    }
}
