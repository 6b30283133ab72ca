namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
	using System;
	using Ranorex.Core;
	using Ranorex.Core.Recorder;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Remoting.RecordItems;
	using Ranorex.Plugin.Mobile.Capabilities.Actions;
	using Ranorex.Plugin.Mobile.XmlRpc;
	
	internal sealed class EventSetValueRequestHandler : RequestEventHandlerBase
	{
		/// <summary>
		/// The action identifier.
		/// </summary>
		public const string ActionName = "EventSetValue";
		
		/*
		 * arguments (in this order):
		 * int: elementId, see XmlRpcHelperMethods#ElementIdHelper.rxCreateElementId(element)
		 * RpcArray: the hierarchical serialization of the ui tree (used for temporary override of device's ui tree)
		 * object: the value
		 * string: the name of the attribute
		 * binary (optional): screenshot
		 */
		static readonly ParamsContract<int, RpcArray, object, string, byte[]> contract = new ParamsContract<int, RpcArray, object, string, byte[]>(
			new ParamsContractEntry<int> { Required = true, ArgumentName = "ElementId" },
			new ParamsContractEntry<RpcArray> { Required = true, ArgumentName = "UITree" },
			new ParamsContractEntry<object> { Required = true, ArgumentName = "Value" },
			new ParamsContractEntry<string> { Required = true, ArgumentName = "Attribute" },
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
			var arg = contract.Arg2(arguments);
			var attributeName = contract.Arg3(arguments);
			var serializedScreenshot = contract.Arg4(arguments);

			var overrideTree = GetTree(tree, device);
			using(device.SetTemporaryOverrideTree(overrideTree))
			{
				Element ele;
				var info = ResolveInfoFromElementId(device, elementId, out ele);
				var setvalueRecordItem = new SetValueRecordItem(
				                                       DEFAULT_DURATION,
				                                       info,
				                                       attributeName,
				                                       ValueConverter.ToString(arg),
				                                       string.Empty, null)
				{
					HelperScreenshot = CreateHelperScreenshot(serializedScreenshot, ele)
				};

				device.FireRecordItemEvent(device, setvalueRecordItem);
			}
		}
	}
}
