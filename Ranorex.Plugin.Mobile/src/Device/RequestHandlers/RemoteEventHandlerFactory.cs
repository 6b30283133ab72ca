/*
 * Maps remote method names to handler objects and returns the handler for a given name. Each
 * handler is created once, when the class initialises, and the same instance is handed to every
 * caller. Any state a handler keeps, such as the reconnect timer, is therefore shared across
 * requests. Names are compared case-insensitively under invariant culture rules, so "eventclick"
 * finds the same handler as "EventClick".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Ranorex.Core;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.JalvaLor.Elements.Web;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
    [ExcludeFromCodeCoverage]
    internal static class RemoteEventHandlerFactory
    {
        /// <summary>
        /// The "Reconnect" key is the same literal as ReconnectRequestHandler.ActionName, and both
        /// must match the name sent by the remote side.
        /// </summary>
        static readonly Dictionary<string, IRemoteRequestHandler> handlers =
            new Dictionary<string, IRemoteRequestHandler>(StringComparer.InvariantCultureIgnoreCase) {
                                                                                                         {"EventClick", new EventClickRequestHandler()},
                                                                                                         {"EventTouch", new EventTouchRequestHandler()},
                                                                                                         {"EventKeySequence", new EventKeySequenceRequestHandler()},
                                                                                                         {"EventSetValue", new EventSetValueRequestHandler()},
                                                                                                         {"EventAction", new EventInvokeActionRequestHandler()},
                                                                                                         {"EventActionChild", new EventInvokeActionChildRequestHandler()},
                                                                                                         {"EventAppStarted", new EventStartAppRequestHandler()},
                                                                                                         {"Reconnect", new ReconnectRequestHandler()},
                                                                                                         {"ApplicationStatus", new AppStatusChangedHandler()}
                                                                                                     };

        /// <summary>
        /// Returns null for an unregistered name, so callers must check the result. A null name
        /// throws ArgumentNullException from the dictionary.
        /// </summary>
        public static IRemoteRequestHandler CreateRemotingEventHandler(string methodName)
        {
            IRemoteRequestHandler ret = null;
            handlers.TryGetValue(methodName, out ret);
            return ret;
        }
    }
}
