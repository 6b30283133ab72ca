/*
 * Executes one request on a device and tells whether it needs a synchronized UI.
 */
using System;

namespace Ranorex.Plugin.Mobile.Device.RequestHandlers {
	interface IRemoteRequestHandler {
		bool RequiresSynchedUi { get; }
		void Execute( MobileDevice device, params Object[] arguments );
	}
}
