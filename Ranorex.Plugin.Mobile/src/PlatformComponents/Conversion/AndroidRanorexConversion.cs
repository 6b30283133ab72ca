using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities;
using Ranorex.Plugin.Mobile.Capabilities.Android;

namespace Ranorex.Plugin.Mobile.PlatformComponents.Conversion
{
	/// <summary>
	/// Android sends its elements with the attribute names used here, so nothing is remapped.
	/// </summary>
	internal sealed class AndroidRanorexConversion : ConversionBase, IPlatformRanorexConversion
	{
		public Role GetRanorexRole(Dictionary<string, object> properties)
		{
			return Role.Unknown;
		}

		public List<Capability> GetCapabilities(Dictionary<string, object> dictionary)
		{
			return new List<Capability> { new AndroidUIElementCapability(), new MobileUiElementCapability() };
		}

		public void AddAdditionalProperties(ref Dictionary<string, object> dictionary)
		{
		}
	}
}
