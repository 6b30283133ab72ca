/*
 * Describes the StartApp action, which takes the app as a string, a ResetInitialState flag and an
 * optional url. It returns a string through ReturnArgument<string>.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class StartAppAction : ActionDescriptor
	{
		public static readonly string ActionName = "StartApp";

		/// <summary>
		/// There are three entries in order: App (required string), ResetInitialState (required
		/// bool) and url (optional string). Their names match the arguments built in InitArguments.
		/// </summary>
		public static readonly ParamsContract<string, bool> ParamsContract =
			new ParamsContract<string, bool, string>(new ParamsContractEntry<string> { ArgumentName = "App", Required = true },
											 new ParamsContractEntry<bool>
												{
													ArgumentName = "ResetInitialState",
													Required = true
												},
											 new ParamsContractEntry<string> {ArgumentName = "url", Required = false});

	  	/// <summary>
		/// Constructor for the <see cref="StartAppAction"/> class.
		/// </summary>
		public StartAppAction()
			: base(ActionName, MobileResources.DescStartAppAction, new ReturnArgument<string>(), InitArguments)
		{
		}

		private static IList<Argument> InitArguments
  		{
    		get
    		{
				// The order App, ResetInitialState, url mirrors the contract entries, and each
				// read creates fresh Argument objects.
				return new[]
                    {
                        new Argument("App", typeof (string), MobileResources.DescAppArgsArg),
						new Argument("ResetInitialState", typeof(bool), MobileResources.DescResetInitialState),
						new Argument("url", typeof(string), MobileResources.DescUrl)
                    };
			}
		}
	}
}
