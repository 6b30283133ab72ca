/*
 * Checks a service version range; the returned object then checks the library range.
 */
using System;

namespace Ranorex.Plugin.Mobile.Device.Compatibility {
	interface IServiceCompat {
		ILibCompat ServiceIsCompatible( Version min, Version max, String downloadLatest, MessageTemplates messageTemplates );
	}
}
