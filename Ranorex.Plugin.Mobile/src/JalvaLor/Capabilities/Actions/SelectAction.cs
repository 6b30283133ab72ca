/*
 * Declares the "Select" action descriptor, with a resource description and an empty argument list.
 */
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.JalvaLor.Capabilities.Actions
{
    internal class SelectAction : ActionDescriptor
    {
        public static readonly string ActionName = "Select";

        public SelectAction()
            : base(ActionName, MobileResources.DescSelectAction, null, InitArguments)
        { }


        /// <summary>
        /// Returns a new empty list on each read; the constructor reads it once, so the action
        /// takes no arguments.
        /// </summary>
        private static IList<Argument> InitArguments
        {
            get
            {
                return new List<Argument>();
            }
        }
        
    }
}
