/*
 * Publishes interface methods as REST routes keyed by HTTP verb and the first entity segment.
 * Register reflects over the interface's methods, and for each one carrying an IApiAttribute,
 * RegisterMethod parses the route template into a pattern of literal and variable path segments
 * plus query-key bindings, then stores a DispatchInfo under a DispatchKey. Several methods may
 * share one key, so each key holds a list. Dispatch looks up that list, keeps the entries whose
 * pattern fits the request's path arguments, ranks them, executes the best one and returns its
 * result together with the declared mime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// The WebApiRouter publishes annotated methods as REST API endpoints.
    /// </summary>
    public sealed class WebApiRouter
    {
        /// <summary>
        /// Created on the first read of Handler and then reused, so repeated reads return the same
        /// stage bound to this router.
        /// </summary>
        private IAsyncWebHandler handler;

        /// <summary>
        /// The <see cref="IAsyncWebHandler"/> to add to a <see cref="WebApp"/> instance.
        /// </summary>
        public IAsyncWebHandler Handler => handler ?? (handler = new ApiDispatchHandler(this));

        /// <summary>
        /// Each verb-plus-entity key maps to every registered route sharing it; they are told apart
        /// only at dispatch time.
        /// </summary>
        private readonly Dictionary<DispatchKey, List<DispatchInfo>> dispatchMap = new Dictionary<DispatchKey, List<DispatchInfo>>();

        /// <summary>
        /// Registers an API service that implements methods defined by the <see cref="IApiAttribute"/> attribute.
        /// </summary>
        public void Register<T>(T service) where T: class
        {
            var serviceType = typeof(T);
            // The check is made on T, the static generic type, not on the runtime type of service,
            // so attributes are read from the interface's method declarations.
            if (!serviceType.IsInterface) { throw new ArgumentException("Argument 'service' must be an interface."); }
            var methods = serviceType.GetMethods();
            foreach (var method in methods)
            {
                // Only the first API attribute found is used; methods without one are not
                // published.
                var apiAttr = method.GetCustomAttributes(typeof(IApiAttribute), true).FirstOrDefault() as IApiAttribute;
                if (apiAttr == null) { continue; }
                var resultAttr = method.GetCustomAttributes(typeof(ApiResultTypeAttribute), true).FirstOrDefault() as ApiResultTypeAttribute;
                RegisterMethod(service, method, apiAttr, resultAttr);
            }
        }

        private void RegisterMethod(object instance, MethodInfo method, IApiAttribute apiAttr, ApiResultTypeAttribute resultAttr)
        {
            var fullEntity = apiAttr.Entity;
            // The template is split at the first '?':
            // "xml_report/:PART_OF_URL/:page?percentage=:percentage-size" gives base
            // "xml_report/:PART_OF_URL/:page" and query template "percentage=:percentage-size".
            var split = fullEntity.IndexOf('?');
            var baseEntity = split >= 0 ? fullEntity.Substring(0, split) : fullEntity;
            var queryTemplate = split >= 0 ? fullEntity.Substring(split+1) : string.Empty;
            var entityParts = baseEntity.Split('/');
            var entity = entityParts[0]; // this entity become part of the dispatch map key
            var argMap = new Dictionary<string, int>();
            // The pattern excludes the entity itself; for the example base it becomes [null, null]
            // with argMap {PART_OF_URL: 0, page: 1}.
            var argPattern = new string[entityParts.Length - 1];
            for (int i=1; i<entityParts.Length; i++)
            {
                var part = entityParts[i];
                if (part.StartsWith(":", StringComparison.Ordinal))
                {
                    // The index is i-1 because request path arguments arrive with the entity
                    // segment already removed by the dispatch handler.
                    argMap[part.Substring(1)] = i-1;
                    argPattern[i-1] = null;
                }
                else
                {
                    // Literal segments are kept as text and must equal the request segment exactly
                    // for the route to match.
                    argPattern[i-1] = part;
                }
            }
            var pathParams = argMap;
            // The result maps query key to parameter name, e.g. {"percentage": "percentage-size"}
            // for the example template.
            var queryParams = ParseUtilQuery(queryTemplate);
            var methodArgs = method.GetParameters();
            var argsMapped = new ArgumentInfo[methodArgs.Length];
            for (var i=0; i<methodArgs.Length; i++)
            {
                var methodArg = methodArgs[i];
                var name = methodArg.Name;
                // A parameter is path-bound only when its name equals a ':' placeholder in the
                // path; otherwise its index stays -1.
                var pathIndex = pathParams.TryGetValue(name, out int tmpInt) ? tmpInt : -1;
                // Reverse lookup by placeholder name; when no entry matches, the default pair's
                // null Key leaves the parameter unbound to the query, so Execute reads it from the
                // body or its default.
                var queryKey = queryParams.FirstOrDefault(kv => kv.Value == name).Key;
                argsMapped[i] = new ArgumentInfo
                {
                    Name = name,
                    ArgType = methodArg.ParameterType,
                    PathIndex = pathIndex,
                    QueryKey = queryKey,
                    HasDefaultValue = methodArg.HasDefaultValue,
                    DefaultValue = methodArg.DefaultValue
                };
            }
            var info = new DispatchInfo
            {
                TargetInstance = instance,
                MethodInfo = method,
                ArgInfos = argsMapped,
                ReturnType = method.ReturnType == typeof(void) ? null : method.ReturnType,
                RawMimeResultType = resultAttr?.MimeType,
                ArgPattern = argPattern
            };
            // The key ignores path arguments, so routes such as "item/:id" and "item/list/:id"
            // with the same verb land in one list.
            var key = new DispatchKey(apiAttr.Verb, entity);
            if (!dispatchMap.TryGetValue(key, out List<DispatchInfo> dispatchList))
            {
                dispatchList = new List<DispatchInfo>();
                dispatchMap[key] = dispatchList;
            }
            dispatchList.Add(info);
        }

        private static Dictionary<string, string> ParseUtilQuery(string queryTemplate)
        {
            var result = new Dictionary<string, string>();
            // An empty template gives no query bindings.
            if (string.IsNullOrEmpty(queryTemplate)) return result;
            foreach (var part in queryTemplate.Split('&'))
            {
                var eqPos = part.IndexOf('=');
                // Pairs without '=' are skipped, and values not starting with ':' are literals
                // that bind nothing.
                if (eqPos < 0) { continue; }
                var key = part.Substring(0, eqPos);
                var value = part.Substring(eqPos+1);
                if (value.StartsWith(":", StringComparison.Ordinal))
                {
                    result[key] = value.Substring(1);
                }
            }
            return result;
        }

        internal async Task<Tuple<object,string>> Dispatch(string verb, string entity, string[] args, JToken body, IDictionary<string,string> queryParams)
        {
            var key = new DispatchKey(verb, entity);
            if (!dispatchMap.TryGetValue(key, out List<DispatchInfo> dispatchList))
            {
                // An unknown verb or entity throws, which the dispatch handler reports as a 500
                // error.
                throw new InvalidOperationException("Failed to route '"+verb+"' call to '"+entity+"'.");
            }
            // A pattern matches when it is at least as long as the arguments and every literal
            // position holds the same text.
            var candidates = dispatchList.Where(c => c.MatchesArgPattern(args)).ToList();
            if (candidates.Count == 0)
            {
                throw new InvalidOperationException("Could not dispatch call to '" + verb + "' " +
                    "on '" + entity + "': no matching route found.");
            }
            candidates.Sort((a, b) =>
            {
                // Routes whose length is closest to the argument count rank first, then those with
                // more literal segments; with args [a, b], pattern [a, null] beats [null, null]
                // (both length 2), and [null, null, null] ranks last with a distance of 1.
                var cmp = Math.Abs(a.ArgPattern.Length - args.Length).CompareTo(Math.Abs(b.ArgPattern.Length - args.Length));
                if (cmp != 0) return cmp;
                return b.GetNonVariableArgsCount().CompareTo(a.GetNonVariableArgsCount());
            });
            var dispatchInfo = candidates[0];
            // The mime type comes from ApiResultType and is null when the method declares none.
            var result = await dispatchInfo.Execute(args, queryParams, body).ConfigureAwait(false);
            return Tuple.Create(result, dispatchInfo.RawMimeResultType);
        }
    }
}
