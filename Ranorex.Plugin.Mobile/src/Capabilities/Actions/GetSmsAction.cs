/*
 * Describes the GetSms action: no arguments, and a return argument "Sms" typed as SmsCollection.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting.Data;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	public class GetSmsAction : ActionDescriptor
	{
		public static readonly string ActionName = "GetSms";
		public GetSmsAction() : base(ActionName, MobileResources.DescSmsAction,
			new Argument("Sms", typeof(SmsCollection), MobileResources.DescSmsReturnArgument), null)
		{
		}
	}
}
