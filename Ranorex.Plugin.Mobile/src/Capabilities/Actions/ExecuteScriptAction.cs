/*
 * Describes the ExecuteScript action. Its descriptor has an empty description and no arguments.
 * Its parameter contract is built once in the static constructor and requires a single String
 * entry named "Code".
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Capabilities.Android;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
    internal class ExecuteScriptAction : ActionDescriptor
    {
        public const String ActionName = "ExecuteScript";
        /// <summary>
        /// Assigned only in the static constructor, which runs before any static member is read, so
        /// ParamterContract never returns it unassigned.
        /// </summary>
        internal static readonly ParamsContract<String> ParamsContract;

        public ExecuteScriptAction() : base(ActionName, string.Empty, null, InitArguments)
        {
        }

		/// <summary>
		/// Returns that same contract instance, typed as the non-generic ParamsContract.
		/// </summary>
		internal static ParamsContract ParamterContract
		{
			get
			{
				return ParamsContract;
			}
		}

        private static IList<Argument> InitArguments
        {
            get
            {
                // Returns a new empty list on each read, so descriptors never share one.
                return new List<Argument>();
            }
        }

        static ExecuteScriptAction()
        {
            var codeParameter = new ParamsContractEntry<String>();
            codeParameter.Required = true;
            codeParameter.ArgumentName = "Code";
            
            ParamsContract = new ParamsContract<String>(codeParameter);
        }
    }
}
