/*
 * Turns a click reported by the device into a touch record item and raises it through the device's
 * record-item event. Execute validates five positional arguments and installs the sent UI tree as
 * a temporary override. Inside that scope it resolves the element and its info and builds a
 * TouchEvent from the parsed location and long-click flag. A missing element or info is only
 * logged, so an item is recorded even then.
 */
namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
	using System.Drawing;
	using NLog;
	using Ranorex.Core;
	using Ranorex.Core.Recorder;
	using Ranorex.Core.Recorder.Touch;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Remoting.RecordItems;
	using Ranorex.Plugin.Mobile.Capabilities.Actions;
	using Ranorex.Plugin.Mobile.XmlRpc;
	
	sealed class EventClickRequestHandler : RequestEventHandlerBase
	{
		/// <summary>
		/// The action identifier.
		/// </summary>
		public const string ActionName = "EventClick";

		private  readonly static Logger logger = LogManager.GetCurrentClassLogger();
		/*
		 * arguments (in this order):
		 * int: elementId, see XmlRpcHelperMethods#ElementIdHelper.rxCreateElementId(element)
		 * RpcArray: the hierarchical serialization of the ui tree (used for temporary override of device's ui tree)
		 * string: textual representation of location, see Location#ToString()
		 * bool (optional): whether the event actually executed is a long click.
		 * binary (optional): screenshot
		 */
		static readonly ParamsContract<int, RpcArray, string, bool, byte[]> argumentsContract = new ParamsContract<int, RpcArray, string, bool, byte[]>(
			new ParamsContractEntry<int> { Required = true, ArgumentName = "ElementId" },
			new ParamsContractEntry<RpcArray> { Required = true, ArgumentName = "UITree" },
			new ParamsContractEntry<string> { Required = true, ArgumentName = "ElementLocation" },
			new ParamsContractEntry<bool> { Required = false, ArgumentName = "IsLongClick" },
			new ParamsContractEntry<byte[]> { Required = false, ArgumentName = "Screenshot" }
		);

		public override bool RequiresSynchedUi
		{
			get
			{
				return true;
			}
		}

		public override void Execute(MobileDevice device, params object[] arguments)
		{
			// Validate runs before the positional ArgN reads, which depend on the order declared
			// in argumentsContract.
			argumentsContract.Validate(arguments);
			var elementId = argumentsContract.Arg0(arguments);
			var tree = argumentsContract.Arg1(arguments);
			var serializedLocation = argumentsContract.Arg2(arguments);
			var isLongClick = argumentsContract.Arg3(arguments);
			var serializedScreenshot = argumentsContract.Arg4(arguments);
			
			var overrideTree = GetTree(tree, device);
			// The override lasts only for this using block, so element resolution and reading
			// ClientRectangle must happen inside it, before Dispose.
			using(device.SetTemporaryOverrideTree(overrideTree))
			{
				Element ele;
				var info = ResolveInfoFromElementId(device, elementId, out ele);
				// Neither null case stops processing; ele and info flow on as null into the record
				// item.
				if(ele == null)
				{
					logger.Warn("Failed to resolve element with [TemporaryId = {0}]", elementId);
				}
				if(info == null)
				{
					logger.Warn("Failed to resolve info for element with [TemporaryId = {0}]", elementId);
				}
				var touchEventArgs = CreateTouchEventFromRequest(ele, serializedLocation, isLongClick);
				// With no resolved element the item gets an empty Rectangle, meaning zero bounds.
				var touchRecordItem = RecordItemFactory.CreateTouchRecordItem(
					touchEventArgs,
					DEFAULT_DURATION,
					info,
					"",
					null,
					null,
					null,
					ele != null ? ele.ClientRectangle : new Rectangle(),
					true);
				// The resolved element, possibly null, is passed along with the screenshot bytes.
				touchRecordItem.HelperScreenshot = CreateHelperScreenshot(serializedScreenshot, ele);
				device.FireRecordItemEvent(device, touchRecordItem);
			}
		}

		private static TouchEvent CreateTouchEventFromRequest(Element ele, string serializedLocation, bool isLongClick)
		{
			Location location = null;
			// A location string that fails to parse falls back to Location.Center, so the click is
			// still recorded at the element's centre.
			if(!Location.TryParse(serializedLocation, out location))
			{
				location = Location.Center;
			}
			return new TouchEvent
			{
				TouchType = isLongClick ? TouchEvent.TouchTypes.LongClick : TouchEvent.TouchTypes.Click,
				ElementLocation = location
			};
		}
	}
}
