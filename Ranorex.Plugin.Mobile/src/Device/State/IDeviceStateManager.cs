/*
 * Moves a device to a state by id, either blocking or asynchronously tagged with a task id, and
 * raises events on each change and on async completion.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Plugin.Mobile.Device.State {
	interface IDeviceStateManager {
		IDeviceState CurrentState { get; }
		event EventHandler<DeviceStateChangedEventArgs>  StateChangedEvent;
		event EventHandler<AsyncCompletedEventArgs> GotoStateAsyncCompletedEvent;
		String ErrorMessage { get; }
		void GotoState( DeviceStateId stateId );
		void GotoStateAsync( DeviceStateId stateId, Guid taskId );
	}
}
