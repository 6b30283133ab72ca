namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
	using System;
	using Ranorex.Core;
	using Ranorex.Core.Recorder;
	using Ranorex.Core.Recorder.Touch;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Remoting.RecordItems;
	using Ranorex.Plugin.Mobile.Capabilities.Actions;
	using Ranorex.Plugin.Mobile.JalvaLor.Elements;
	using Ranorex.Plugin.Mobile.XmlRpc;
	
	internal sealed class EventTouchRequestHandler : RequestEventHandlerBase
	{
		public const string ActionName = "EventTouch";

		private const int DefaultFinger = 0; // just use the first finger 

		/*
		 * mandatory arguments (in this order):
		 * int: elementId, see XmlRpcHelperMethods#ElementIdHelper.rxCreateElementId(element)
		 * RpcArray: the hierarchical serialization of the ui tree (used for temporary override of device's ui tree)
		 * string: textual representation of location, see Location#ToString()
		 * string: textual representation of touch action, see TouchEvent.TouchTypes
		 * binary (optional): screenshot
		 */
		static readonly ParamsContract<int, RpcArray, string, string, byte[]> contract = new ParamsContract<int, RpcArray, string, string, byte[]>(
			new ParamsContractEntry<int> { Required = true, ArgumentName = "ElementId" },
			new ParamsContractEntry<RpcArray> { Required = true, ArgumentName = "UITree" },
			new ParamsContractEntry<string> { Required = true, ArgumentName = "ElementLocation" },
			new ParamsContractEntry<string> { Required = true, ArgumentName = "Action" },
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
			//since the processing of the events is async it can happen that 
			//IsSynchronizingEvents set to false, but the remote event is already sent
			//since the callback for false is always sent last, we can simply return, when we 
			//previously disabled the synchronization
			if(!device.IsSynchronizingEvents)
			{
				return;
			}
			contract.Validate(arguments);
			var elementId = contract.Arg0(arguments);
			var tree = contract.Arg1(arguments);
			var serializedLocation = contract.Arg2(arguments);
			var action = contract.Arg3(arguments);
			var serializedScreenshot = contract.Arg4(arguments);
			
			var overrideTree = GetTree(tree, device);
			using(device.SetTemporaryOverrideTree(overrideTree))
			{
				Location relativelocation = null;
				if(!Location.TryParse(serializedLocation, out relativelocation))
				{
					relativelocation = Location.Center;
				}

				Element ele = null;
				var touchEvent = new TouchEvent(
					ValueConverter.FromString<TouchEvent.TouchTypes>(action), 
					DefaultFinger,
					relativelocation);
				var info = ResolveInfoFromElementId(device, elementId, out ele);
				var touchRecordItem = Ranorex.Core.Recorder.RecordItemFactory.CreateTouchRecordItem(
					touchEvent,
					DEFAULT_DURATION,
					info,
					"",
					null,
					null,
					null,
					ele != null ? ele.ClientRectangle : new System.Drawing.Rectangle(),
					true);
				touchRecordItem.HelperScreenshot = CreateHelperScreenshot(serializedScreenshot);
				device.FireRecordItemEvent(device, touchRecordItem);
			}
		}
	}
}
