/*
 * A remote endpoint that also acts as a limitation and screenshot source. It exposes its device
 * and app channels, platform information and an error reason, plus the app element and children of
 * its UI tree. SetTemporaryOverrideTree returns an IDisposable that scopes the substituted tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Data;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.Device
{
	partial interface IMobileDevice: IRemoteEndpoint, ITechnologyLimitationSource, IScreenshotSource
	{
		Channels.IDeviceLogicChannel Channel { get; }
		IAppLogicChannel AppChannel { get; }

		Platform PlatformInformation { get; }
		string ErrorReason { get; }

		MobileAppFlavorElement GetAppFlavorElement();
		IList<MobileFlavorElement> GetChildren();
		IList<MobileFlavorElement> GetChildren( IElementWithId element );

		IDisposable SetTemporaryOverrideTree( MobileFlavorElement uiElement );

		string ToString();
	}
}
