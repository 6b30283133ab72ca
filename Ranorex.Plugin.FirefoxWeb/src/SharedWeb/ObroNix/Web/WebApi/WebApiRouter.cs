using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Ranorex.SharedWeb.ObroNix.Http;

using Newtonsoft.Json.Linq;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// Routes HTTP requests to methods decorated with
    /// <see cref="Http.ApiAttribute"/> on
    /// service objects.
    /// </summary>
    public sealed class WebApiRouter
    {
        /// <summary>
        /// Gets the request handler to add to
        /// <see cref="HttpServer.RequestHandler"/> or
        /// <see cref="Http.Proxy.HttpProxyRequestHandler{TProxy}.UserHandler"/>.
        /// </summary>
        /// <remarks>
        /// The required format of the request is:
        /// VERB http://host:port/ENTITY/ARGUMENTS/ANYTHING
        /// VERB is one of defined HTTP verbs (GET, PUT, POST, DELETE etc.).
        /// ENTITY is either a specific sequence of characters which can be used to denote the service which should
        /// handle the request (like 'assemblies') or a placeholder for an argument which should be extracted from the
        /// URL (like ':assembly-id'), or actually any sequence of characters (denoted as '*').
        /// ARGUMENTS has similar meaning as ENTITY and is optional.
        /// </remarks>
        public IAsyncWebHandler Handler => handler ?? (handler = new ApiDispatchHandler(this));
        private IAsyncWebHandler handler;

        /// <summary>
        /// Register an implementation of an interface as a target for API calls.
        /// All methods on the interface decorated by <see cref="IApiAttribute"/>
        /// will be registered as actions to executed on HTTP requests,
        /// allowing one to use the REST API.
        /// </summary>
        /// <typeparam name="T">Interface type representing a service.</typeparam>
        /// <param name="service">An instance of a class implementing the
        /// service interface.</param>
        /// <seealso cref="ApiAttribute"></seealso>
        public void Register<T>(T service)
            where T : class
        {
            Type serviceInterface = typeof(T);
            if (!serviceInterface.IsInterface)
                throw new ArgumentException("Argument 'service' must be an interface.");
            foreach (var method in serviceInterface.GetMethods())
            {
                // We're looking for methods decorated with any verb attribute
                var apiAttr = method.GetCustomAttributes(typeof(IApiAttribute), true).FirstOrDefault() as IApiAttribute;
                if (apiAttr != null)
                {
                    var resultTypeAttr = method.GetCustomAttributes(typeof(ApiResultTypeAttribute), true).FirstOrDefault()
                        as ApiResultTypeAttribute;
                    RegisterMethod(service, method, apiAttr, resultTypeAttr);
                }
            }
        }

        private void RegisterMethod(object instance, MethodInfo method, IApiAttribute apiAttr, ApiResultTypeAttribute resultAttr)
        {
            // Split entity by '?' to ParsedEntity and Util args string,
            string entity = apiAttr.Entity;
            int utilPos = entity.IndexOf('?');
            string parsedEntity = utilPos >= 0 ? entity.Substring(0, utilPos) : entity;
            string rawUtilQuery = utilPos >= 0 ? entity.Substring(utilPos + 1) : String.Empty;

            // Split the entity path to its tokens
            var pathTokens = parsedEntity.Split('/');

            // First token denotes the entity word used to route the method, e.g. assemblies, or *
            string entityWord = pathTokens[0];

            var pathParamNames = new Dictionary<string, int>();
            // Calculate the number of the path part for each named route parameter
            for (int i = 1; i != pathTokens.Length; i++)
            {
                var argDesc = pathTokens[i];
                if (argDesc.StartsWith(":", StringComparison.Ordinal))
                {
                    pathParamNames[argDesc.Substring(1)] = i - 1;
                }
            }

            // Fill the argument pattern array. Named parameters from the path have null
            string[] argsPattern = new string[pathTokens.Length - 1];
            for (int i = 1; i < pathTokens.Length; ++i)
            {
                if (pathTokens[i].StartsWith(":", StringComparison.Ordinal)) argsPattern[i - 1] = null;
                else argsPattern[i - 1] = pathTokens[i];
            }

            var utilParams = ParseUtilQuery(rawUtilQuery);

            // Enumerate parameters and collect information about them for fast runtime access
            var methodParams = method.GetParameters();
            var argInfos = new ArgumentInfo[methodParams.Length];
            for (int i = 0; i < methodParams.Length; ++i)
            {
                var name = methodParams[i].Name;
                var pathPartIndex = pathParamNames.TryGetValue(name, out int idx) ? idx : -1;
                var queryKey = utilParams.FirstOrDefault(kv => kv.Value == name).Key;

                argInfos[i] = new ArgumentInfo
                {
                    Name = name,
                    ArgType = methodParams[i].ParameterType,
                    PathIndex = pathPartIndex,
                    QueryKey = queryKey,
                    HasDefaultValue = methodParams[i].HasDefaultValue,
                    DefaultValue = methodParams[i].DefaultValue
                };
            }

            // Define the info structure for this method and register the info
            var dispInfo = new DispatchInfo
            {
                TargetInstance = instance,
                MethodInfo = method,
                ArgInfos = argInfos,
                ReturnType = method.ReturnType == typeof(void) ? null : method.ReturnType,
                RawMimeResultType = resultAttr?.MimeType,
                ArgPattern = argsPattern
            };
            var key = new DispatchKey(apiAttr.Verb, entityWord);
            if (!dispatchMap.TryGetValue(key, out var lst))
            {
                lst = new List<DispatchInfo>();
                dispatchMap[key] = lst;
            }
            lst.Add(dispInfo);
        }

        private static Dictionary<string, string> ParseUtilQuery(string queryTemplate)
        {
            // Parse util tokens from attribute into dictionary mapping the property name with
            // the query parameter name
            var result = new Dictionary<string, string>();
            if (!String.IsNullOrEmpty(queryTemplate))
            {
                foreach (var token in queryTemplate.Split('&'))
                {
                    var delim = token.IndexOf('=');
                    if (delim >= 0)
                    {
                        var paramKey = token.Substring(0, delim);
                        var paramValue = token.Substring(delim + 1);
                        if (paramValue.StartsWith(":", StringComparison.Ordinal))
                            result[paramKey] = paramValue.Substring(1);
                    }
                }
            }

            return result;
        }

        // This is called when a new HTTP request is received.
        // It tries to find a suitable method to call and if it fails to do so,
        // it throws an exception.
        internal async Task<Tuple<object, string>>
            Dispatch(string verb, string entity, string[] args, JToken body, IDictionary<string, string> queryParams)
        {
            if (!dispatchMap.TryGetValue(new DispatchKey(verb, entity), out var dispInfos))
            {
                throw new InvalidOperationException($"Failed to route '{verb}' call to '{entity}'.");
            }

            // We've got the list of methods corresponding to the verb and entity,
            // now we need to find the one with type argument pattern matching our list of args.

            // Get the list of matching pairs - DispatchInfo and its arg pattern
            var matching = dispInfos.Where(c => c.MatchesArgPattern(args)).ToList();

            if (matching.Count == 0)
            {
                throw new InvalidOperationException($"Could not dispatch call to '{verb}' on '{entity}': no matching route found.");
            }

            // Hopefully, we got just one matching route
            if (matching.Count > 1)
            {
                // Sort by count of variable arguments - the route with less variable arguments is better.
                // If the two patterns have equal count of the variable arguments, prefer the one
                // with more non-variable arguments
                matching.Sort((a, b) =>
                {
                    int result = Math.Abs(a.ArgPattern.Length - args.Length) -
                                 Math.Abs(b.ArgPattern.Length - args.Length);
                    if (result != 0) return result;

                    // Second sorting criterion - number of type- and util- constrained arguments
                    return (b.GetNonVariableArgsCount() - a.GetNonVariableArgsCount());
                });
            }

            // Finally, we can handle the request
            var chosenDispInfo = matching[0];
            var returnValue = await chosenDispInfo.Execute(args, queryParams, body).ConfigureAwait(false);

            return new Tuple<object, string>(returnValue, chosenDispInfo.RawMimeResultType);
        }

        // verb + entity to dispInfo mapping
        private readonly Dictionary<DispatchKey, List<DispatchInfo>> dispatchMap =
            new Dictionary<DispatchKey, List<DispatchInfo>>();
    }
}
