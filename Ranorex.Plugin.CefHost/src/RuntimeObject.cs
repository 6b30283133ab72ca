/*
 * Wraps the JavaScript object that stands for one DOM node in the tab's runtime. The objectId is
 * resolved with DOM.resolveNode on first use, cached, and registered with the owning client; later
 * calls reuse it. Invoke and GetProperties send Runtime commands against that id through the
 * client's blocking Send, and Dispose releases the id while the connection is alive.
 */
using System;
using Newtonsoft.Json.Linq;
using NLog;
using Ranorex.Core;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class RuntimeObject : IDisposable
    {
        private static readonly Logger log = LoggerFactory.Get();

        private readonly DomNode node;
        private readonly ChromeDebugProtocolClient owner;

        public string ObjectId { get; private set; }

        public RuntimeObject(DomNode node, ChromeDebugProtocolClient owner)
        {
            this.node = node;
            this.owner = owner;
        }

        /// <summary>
        /// Resolves a node to a javascript object and invokes a function with the node as first parameter.
        /// </summary>
        /// <param name="method">JavaScript method to invoke</param>
        /// <returns>The result object of the script function call</returns>
        public CefResult<JToken> Invoke(string method, bool returnByValue, params object[] args)
        {
            // A failure to resolve the node comes back as an error result, not as an exception.
            string objectId = this.UpdateObjectId();
            if (string.IsNullOrEmpty(objectId))
                return CefResult.Error<JToken>($"Could not resolve JavaScript node object for node id {node.Id}");

            JArray jsonArgs = new JArray();
            // Each argument becomes a protocol call argument carrying its value; for example, 5
            // becomes {value: 5}. The node object itself is bound as this by
            // Runtime.callFunctionOn.
            foreach (object value in args)
                jsonArgs.Add(new JObject {{"value", JToken.FromObject(value)}});

            CefResult<JToken> response = owner.Send("Runtime.callFunctionOn",
                "objectId", objectId,
                "functionDeclaration", method,
                "arguments", jsonArgs,
                "returnByValue", returnByValue,
                "generatePreview", false,
                "userGesture", false);

            if (response.IsError)
                return CefResult.Error<JToken>(response.Error.Value);

            // Only the result field of the response is returned; with returnByValue false it is a
            // remote object description, not the plain value.
            return CefResult.Ok<JToken>(response.Success?.Value<JObject>("result"));
        }

        public CefResult<JArray> GetProperties()
        {
            string objectId = this.UpdateObjectId();
            if (string.IsNullOrEmpty(objectId))
                return CefResult.Error<JArray>($"Could not resolve JavaScript node object for node id {node.Id}");

            CefResult<JToken> properties = owner.Send("Runtime.getProperties", "objectId", objectId);
            if (properties.IsError)
                return CefResult.Error<JArray>(properties.Error.Value);

            return CefResult.Ok(properties.Success?.Value<JArray>("result"));
        }

        public void Dispose()
        {
            if (!owner.IsAlive)
                return;
            try
            {
                // An error result from Send is not checked here; only thrown exceptions are caught
                // and logged.
                owner.Send("Runtime.releaseObject", "objectId", ObjectId);
            }
            catch (Exception ex)
            {
                log.Warn($"Failed to release runtime object {ObjectId}: {ex}");
            }
        }

        /// <summary>
        /// Returns the cached id or resolves a new one; a null result leaves ObjectId unset, so the
        /// next call tries again.
        /// </summary>
        private string UpdateObjectId()
        {
            if (!string.IsNullOrEmpty(ObjectId)) return ObjectId;

            CefResult<JToken> updatedNode = owner.Send("DOM.resolveNode", "nodeId", node.Id);
            if (updatedNode.IsError) return null;

            string newObjectId = updatedNode.Success?.Value<JObject>("object")?.Value<string>("objectId");
            if (newObjectId != null)
            {
                ObjectId = newObjectId; // always set these two together
                owner.OnRuntimeIdAdded(newObjectId, node); 
            }

            return newObjectId;
        }
    }
}
