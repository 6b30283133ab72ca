/*
 * Checks a library version range and returns a compatibility definition built from message
 * templates.
 */
namespace Ranorex.Plugin.Mobile.Device.Compatibility {
	interface ILibCompat {
		CompatibilityDefinition LibraryIsCompatible(System.Version min,
			System.Version max, string downloadLatest, MessageTemplates messageTemplates 
		);
	}
}
