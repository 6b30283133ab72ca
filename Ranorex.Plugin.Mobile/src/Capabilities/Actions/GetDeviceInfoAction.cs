/*
 * Describes GetDeviceInfo with a return argument "Info" whose type the caller chooses. The generic
 * subclass fixes that type at compile time, so GetDeviceInfoAction<AndroidDeviceInfo> reports
 * AndroidDeviceInfo.
 */
using System;
using Ranorex.Core;
using Ranorex.Core.Remoting.Data;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	public class GetDeviceInfoAction : ActionDescriptor
	{
		public static readonly string ActionName = "GetDeviceInfo";

		public GetDeviceInfoAction(Type returnType)
			: base(ActionName, MobileResources.DescGetDeviceInfo,
			new Argument("Info", returnType, MobileResources.DescGetDeviceInfoReturnArgument), null)
		{
		}
	}

	public class GetDeviceInfoAction<TRet> : GetDeviceInfoAction
	{
		public GetDeviceInfoAction()
			: base(typeof(TRet))
		{
		}
	}
}
