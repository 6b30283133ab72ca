/*
 * A disposable channel holder whose lease can be checked, refreshed asynchronously, or revoked.
 */
using System;
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.Cache {
	interface ITimeLeaseCache : IDisposable {
		bool IsDisposed();
		IAppLogicChannel GetChannel();
		bool IsValid();
		void RefreshAsync();
		void RevokeLease();
	}
}
