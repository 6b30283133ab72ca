/*
 * Describes the GetContacts action: no arguments, and a return argument "Contacts" typed as
 * ContactCollection.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting.Data;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	public class GetContactsAction : ActionDescriptor
	{
		public static readonly string ActionName = "GetContacts";
		public GetContactsAction() : base(ActionName, MobileResources.DescContactsAction,
			new Argument("Contacts", typeof(ContactCollection), MobileResources.DescContactReturnArgument), null)
		{
		}
	}
}
