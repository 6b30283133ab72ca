using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.PlatformComponents.Conversion
{
	/// <summary>
	/// Maps the properties that a device sends for an element to roles, capabilities and attributes.
	/// </summary>
	internal interface IPlatformRanorexConversion
	{
		Role GetRanorexRole(Dictionary<string, object> properties);
		List<Capability> GetCapabilities(Dictionary<string, object> dictionary);
		void AddAdditionalProperties(ref Dictionary<string, object> dictionary);
		Rectangle GetElementRectangle(Dictionary<string, object> properties);
		long GetElementId(Dictionary<string, object> properties);
		long GetParentId(Dictionary<string, object> properties);
	}
}
