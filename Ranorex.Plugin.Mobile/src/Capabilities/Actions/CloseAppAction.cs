using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	/// <summary>
	/// Mobile Capability Action "Close the test application"
	/// </summary>
	internal class CloseAppAction : ActionDescriptor
	{
		public const String ParamName="CloseApplication";

		/// <summary>
		/// Parameterless version of the close action (kind of recorded).
		/// Kills first instance of the application it can find.
		/// </summary>
		public CloseAppAction() : base(ParamName,
			MobileResources.DescCloseApplicationAction, null, InitArguments)
		{
		}

		private static IList<Ranorex.Core.ActionDescriptor.Argument> InitArguments
		{
			get
			{
				return new Ranorex.Core.ActionDescriptor.Argument[] { };
			}
		}

		public static readonly ParamsContract Contract =
			new ParamsContract();
	}

    /// <summary>
    /// Mobile Capability Action "Close device application (by app id)"
    /// </summary>
    internal class CloseDeviceAppAction : ActionDescriptor
    {
        public const String ParamName = "CloseApplication";
        public static readonly ParamsContract<string> Contract;

        /// <summary>
        /// Action for closing the device app with the approriate app id.
        /// </summary>
        public CloseDeviceAppAction() : base(ParamName,
            MobileResources.DescCloseApplicationAction, null, InitArguments)
        {
        }

        private static IList<Ranorex.Core.ActionDescriptor.Argument> InitArguments
        {
            get
            {
                return new Ranorex.Core.ActionDescriptor.Argument[]
                {
                    new Ranorex.Core.ActionDescriptor.Argument("AppName", typeof(String), MobileResources.DescDeviceNameArg)
                };
            }
        }

        static CloseDeviceAppAction()
        {
            var AppIdentifier = new ParamsContractEntry<String>();
            AppIdentifier.Required = true;
            AppIdentifier.ArgumentName = "AppName";
            
            Contract = new ParamsContract<String>(AppIdentifier);
        }
    }
}
