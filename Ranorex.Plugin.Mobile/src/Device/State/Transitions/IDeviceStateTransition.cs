/*
 * Turns a state into the next one, either building up or cleaning up.
 */
namespace Ranorex.Plugin.Mobile.Device.State.Transitions {
	interface IDeviceStateTransition {
		IDeviceState Execute( IDeviceState currentState, TransitionDirection direction );
	}

	internal enum TransitionDirection {
		BuildUp,
		CleanUp
	}
}
