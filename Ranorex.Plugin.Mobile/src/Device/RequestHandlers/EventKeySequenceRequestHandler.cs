namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
	using Ranorex.Core;
	using Ranorex.Core.Remoting;
	using Ranorex.Core.Remoting.RecordItems;
	using Ranorex.Plugin.Mobile.XmlRpc;

	internal sealed class EventKeySequenceRequestHandler : RequestEventHandlerBase
	{
		/// <summary>
		/// The action identifier for handling entered text events.
		/// </summary>
		public const string ActionName = "EventKeySequence";

		/*
		 * mandatory arguments (in this order):
		 * int: elementId, see XmlRpcHelperMethods#ElementIdHelper.rxCreateElementId(element)
		 * RpcArray: the hierarchical serialization of the ui tree (used for temporary override of device's ui tree)
		 * string: the text
		 */
		static readonly ParamsContract<int, RpcArray, string> contract = new ParamsContract<int, RpcArray, string>(
			new ParamsContractEntry<int> { Required = true, ArgumentName = "ElementId" },
			new ParamsContractEntry<RpcArray> { Required = true, ArgumentName = "UITree" },
			new ParamsContractEntry<string> { Required = true, ArgumentName = "Sequence" }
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
			var sequence = contract.Arg2(arguments);
			
			var overrideTree = GetTree(tree, device);
			using(device.SetTemporaryOverrideTree(overrideTree))
			{
				Element ele;
				var info = ResolveInfoFromElementId(device, elementId, out ele);
				var remoteKeyboardRecordItem = new RemoteKeyboardRecordItem(
					sequence,
					DEFAULT_DURATION,
					info,
					"",
					null,
					null,
					null,
					ele != null ? ele.ClientRectangle : new System.Drawing.Rectangle());

				device.FireRecordItemEvent(device, remoteKeyboardRecordItem);
			}
		}
	}
}
