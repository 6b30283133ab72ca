/*
 * Records an app launch reported by the device. Execute validates the single required string
 * argument and wraps it in a RunMobileAppRecordItem with the device's display name and default
 * duration. It then fires the item through the device. There is no UI tree override or element
 * lookup.
 */
namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
	using Ranorex.Core;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Remoting.RecordItems;
	
	internal sealed class EventStartAppRequestHandler : RequestEventHandlerBase
	{
		/// <summary>
		/// The action name.
		/// </summary>
		public const string ActionName = "EventAppStarted";
		
		private readonly ParamsContract<string> contract = new ParamsContract<string>(
			new ParamsContractEntry<string>{ Required = true, ArgumentName = "RunMobileAppArgument"}
		);

		/// <summary>
		/// Records the start of an app on the device.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="arguments">Arguments.</param>
		public override void Execute(MobileDevice device, params object[] arguments)
		{
			contract.Validate(arguments);
			var argument = contract.Arg0(arguments);
			const bool areNamesNotAppliedInOtherApps = true;
			// The third argument is the constant true, fixed for every launch this handler
			// records.
			var runMobileAppRecordItem = new RunMobileAppRecordItem(
				argument,
				device.RemoteInfo.DisplayName,
				areNamesNotAppliedInOtherApps,
				RunMobileAppRecordItem.DefaultDuration,
				"");

			device.FireRecordItemEvent(device, runMobileAppRecordItem);
		}
	}
}
