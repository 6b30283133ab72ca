/*
 * Builds the script that fetches the JSON-encoded DOM, e.g. ("c1", true) gives
 * getJsonEncodedDOM('c1', true).
 */
namespace Ranorex.Plugin.Driver
{
	internal sealed class RxAutomationScriptAPI
	{
		public static string GetDOMUpdate(string clientId, bool forceAttachDom) =>
			$"return window.RxWdAutoApi.getJsonEncodedDOM('{clientId}', {forceAttachDom.ToString().ToLowerInvariant()});";
	}
}
