namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
	using Ranorex.Core;
	using Ranorex.Core.Recorder;
	using Ranorex.Core.Remoting;
	using Ranorex.Plugin.Mobile.Capabilities;
	using Ranorex.Plugin.Mobile.Capabilities.Actions;
	using Ranorex.Plugin.Mobile.JalvaLor.Elements;
	using Ranorex.Plugin.Mobile.XmlRpc;

	internal sealed class EventInvokeActionChildRequestHandler : RequestEventHandlerBase
	{
		/// <summary>
		///  Entry name for event triggered while an action is invoked.
		/// </summary>
		public const string ActionName = "EventActionChild";

		private static readonly ParamsContract<int, int, RpcArray, string, object, object, byte[]> contract = new ParamsContract<int, int, RpcArray, string, object, object, byte[]>(
			new ParamsContractEntry<int> { Required = true, ArgumentName = "ElementId" },
			new ParamsContractEntry<int> { Required = true, ArgumentName = "ChildId" },
			new ParamsContractEntry<RpcArray> { Required = true, ArgumentName = "UITree" },
			new ParamsContractEntry<string> { Required = true, ArgumentName = "ActionName" },
			new ParamsContractEntry<object>{ Required = false, ArgumentName = "Argument0"},
			new ParamsContractEntry<object>{Required = false, ArgumentName = "Argument1"},
			new ParamsContractEntry<byte[]>{ Required = false, ArgumentName = "Screenshot"}
		);

		public override bool RequiresSynchedUi
		{
			get
			{
				return false;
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
			var childId = contract.Arg1(arguments);
			var tree = contract.Arg2(arguments);
			var actionName = contract.Arg3(arguments);
			var argument1 = contract.Arg4(arguments);
			var argument2 = contract.Arg5(arguments);
			var serializedScreenshot = contract.Arg6(arguments);
			int argumentCount = 0;
			if(argument1 != null)
			{
				argumentCount++;
			}
			if(argument2 != null)
			{
				argumentCount++;
			}

			var overrideTree = GetTree(tree, device);
			using(device.SetTemporaryOverrideTree(overrideTree))
			{
				var info = ResolveChildInfoFromElementIds(device, elementId, childId);
				var actionDescriptor = ActionDescriptorFactory.Create(actionName);
				var action = new ActionInfo(new MobileUiElementCapability(), actionDescriptor);
				var invokeActionRecordItem = new InvokeActionRecordItem(new Duration(500),
															info,
															action,
															"", null);

				//fill in the arguments into the corresponding record items
				IArguments recArgs = invokeActionRecordItem;
				if(argumentCount > 0 && recArgs.ArgumentCount > 0)
				{
					recArgs.Arguments[0].Value = argument1.ToString();
				}
				if(argumentCount > 1 && recArgs.ArgumentCount > 1)
				{
					recArgs.Arguments[1].Value = argument2.ToString();
				}
				invokeActionRecordItem.HelperScreenshot = CreateHelperScreenshot(serializedScreenshot);
				device.FireRecordItemEvent(device, invokeActionRecordItem);
			}
		}
	}
}
