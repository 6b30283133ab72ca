/*
 * Builds ActionDescriptor objects by action name from a fixed table filled once when the class is
 * first used. Create finds the name and runs the stored delegate, so each call returns a new
 * descriptor, not a shared one.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.JalvaLor.Capabilities.Actions;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	/// <summary>
	/// Class for creating Ranorex.Core.ActionDescriptor.
	/// </summary>
	internal static class ActionDescriptorFactory
	{
        private delegate ActionDescriptor CreateActionDescriptorDelegate ();
        /// <summary>
        /// Keys are the ActionName values of the registered descriptors, compared with the
        /// dictionary's default case-sensitive comparer.
        /// </summary>
        private static readonly Dictionary<String, CreateActionDescriptorDelegate> actions;

		/// <summary>
		/// Runs once before the first Create call. Dictionary.Add throws on a repeated ActionName,
		/// which would fail the type initializer and every later Create call.
		/// </summary>
		static ActionDescriptorFactory()
		{
            actions = new Dictionary<String, CreateActionDescriptorDelegate>();

            //iOS
            actions.Add(ScrollToIndexAction.ActionName, ()=> { return new ScrollToIndexAction();});

            //iOS and Android
            actions.Add(SelectItemAtAction.ActionName, ()=> { return new SelectItemAtAction();});
            actions.Add(ScrollTableAction.ActionName, ()=> { return new ScrollTableAction();});
            actions.Add(SelectComponentRowAction.ActionName, ()=> { return new SelectComponentRowAction();});
            actions.Add(SelectAction.ActionName, ()=> { return new SelectAction();});
		}

        /// <summary>
        /// Creates an ActionDescriptor based on a name
        /// </summary>
        /// <returns>ActionDescriptor</returns>
        public static ActionDescriptor Create (String actionName)
        {
            CreateActionDescriptorDelegate a = null;

            if (actions.TryGetValue(actionName, out a))
            {
                return a();
            }

            // Reached for any name not in the table, including one that differs only in case, such
            // as "scrolltoindex". A null actionName makes TryGetValue throw ArgumentNullException
            // before this line.
            throw new ArgumentException(String.Format(MobileResources.ErrorUnknownAction1A, actionName));
        }
	}
}
