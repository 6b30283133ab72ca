using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>
    /// Composite map key combining an HTTP verb with an API entity path.
    /// Entity and verb comparisons are case-insensitive.
    /// </summary>
    internal sealed class DispatchKey : IEquatable<DispatchKey>
    {
        private readonly string verb;
        private readonly string entity;

        /// <summary>
        /// Creates a dispatch key for the given HTTP verb and entity path.
        /// </summary>
        public DispatchKey(string verb, string entity)
        {
            // Both parts are lower-cased once here, so Equals and GetHashCode work
            // case-insensitively.
            this.verb = verb.ToLowerInvariant();
            this.entity = entity.ToLowerInvariant();
        }

        public bool Equals(DispatchKey other)
        {
            return other != null
                && other.verb == this.verb
                && other.entity == this.entity;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DispatchKey;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // The weights keep the hash from being symmetric, so swapping verb and entity gives a
            // different hash.
            return 3 * this.verb.GetHashCode() + 5 * this.entity.GetHashCode();
        }
    }

    /// <summary>
    /// Describes a single method argument once the API entity template has
    /// been resolved. Path-bound parameters carry a PathIndex, query-bound
    /// parameters carry a QueryKey, and any remaining parameter is read from
    /// the JSON body by name or falls back to its declared/default value.
    /// </summary>
    internal sealed class ArgumentInfo
    {
        public string Name;
        public Type ArgType;
        public string QueryKey;
        public bool HasDefaultValue;
        public object DefaultValue;
        /// <summary>
        /// A value of -1 means the parameter is not bound from the path.
        /// </summary>
        public int PathIndex = -1;
    }

    /// <summary>
    /// Immutable description of how to invoke a registered API method.
    /// Holds the target instance, reflected method, per-parameter bindings
    /// and the matching pattern derived from the route template.
    /// </summary>
    internal sealed class DispatchInfo
    {
        /// <summary>
        /// The service instance the method is invoked on.
        /// </summary>
        public object TargetInstance { get; set; }

        /// <summary>
        /// The reflected method to invoke.
        /// </summary>
        public MethodInfo MethodInfo { get; set; }

        /// <summary>
        /// Per-parameter bindings (path, query or body) in method parameter order.
        /// </summary>
        public ArgumentInfo[] ArgInfos { get; set; }

        /// <summary>
        /// The method's return type, or null for void methods.
        /// </summary>
        public Type ReturnType { get; set; }

        /// <summary>
        /// The explicit result mime type from the ApiResultType attribute,
        /// or null if the result should be serialized as JSON.
        /// </summary>
        public string RawMimeResultType { get; set; }

        /// <summary>
        /// The resolved route template; null entries are variable (path) segments.
        /// </summary>
        public string[] ArgPattern { get; set; }

        /// <summary>
        /// Determines whether a request's path segments are compatible with
        /// this route's argument pattern.
        /// </summary>
        public bool MatchesArgPattern(string[] args)
        {
            // Fewer segments than the pattern are allowed, so trailing variable segments can be
            // left out; literal segments must still be present.
            if (args.Length > ArgPattern.Length) {
                return false;
            }
            for (var i = 0; i < ArgPattern.Length; i++)
            {
                var part = ArgPattern[i];
                if (part != null)
                {
                    // Literal segments are compared with case sensitivity, even though the key
                    // lookup ignores case.
                    if (args.Length <= i || args[i] != part)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Counts the concrete (non-variable) segments in the route pattern,
        /// used to rank competing matches from most to least specific.
        /// </summary>
        public int GetNonVariableArgsCount()
        {
            // Example: for pattern ["list", null] this returns 1.
            return ArgPattern.Count(x => x != null);
        }

        /// <summary>
        /// Invokes the bound method with the resolved arguments, awaiting
        /// Task/Task&lt;T&gt; results via ConfigureAwait(false).
        /// </summary>
        public async Task<object> Execute(string[] args, IDictionary<string,string> queryParams, JToken body)
        {
            var argValues = new object[ArgInfos.Length];
            for (var i = 0; i < ArgInfos.Length; i++)
            {
                var info = ArgInfos[i];
                if (info.PathIndex >= 0)
                {
                    // A route can match while its trailing variable segments are missing, and a
                    // parameter bound to one of them lands here and throws.
                    if (info.PathIndex >= args.Length)
                    {
                        // should never happen because we are checking the route pattern matching earlier
                        throw new InvalidOperationException("Failed to dispatch call: " +
                            "not enough path parameters (failed to map: '"+info.Name+"')");
                    }
                    // Conversion uses the invariant culture, so "1.5" parses the same way on every
                    // machine; a bad value throws and becomes a 500.
                    argValues[i] = Convert.ChangeType(args[info.PathIndex], info.ArgType, CultureInfo.InvariantCulture);
                }
                else if (info.QueryKey != null)
                {
                    // Query-bound parameters get their default at first and are overwritten below
                    // when the query supplies a value.
                    argValues[i] = GetDefault(info);
                }
                else // POST/PUT body
                {
                    // named parameter of complex type?
                    if (body is JObject jBody && jBody.TryGetValue(info.Name, StringComparison.OrdinalIgnoreCase, out JToken jToken))
                    {
                        argValues[i] = jToken.ToObject(info.ArgType);
                    }
                    // or last parameter is of complex type, then try to use the whole object
                    else if (i == ArgInfos.Length - 1 && !info.ArgType.IsValueType && info.ArgType != typeof(string) && body != null)
                    {
                        argValues[i] = body.ToObject(info.ArgType);
                    }
                    else
                    {
                        argValues[i] = GetDefault(info);
                    }
                }
            }
            if (queryParams != null)
            {
                foreach (var info in ArgInfos)
                {
                    if (info.QueryKey == null) continue;
                    if (!queryParams.TryGetValue(info.QueryKey, out var value)) continue;
                    if (value == null) continue;
                    // Array.IndexOf finds the slot for this reference within ArgInfos.
                    argValues[Array.IndexOf(ArgInfos, info)] = Convert.ChangeType(value, info.ArgType, CultureInfo.InvariantCulture);
                }
            }
            // Exceptions thrown by the method come out wrapped in TargetInvocationException, which
            // the dispatch handler unwraps.
            var result = MethodInfo.Invoke(TargetInstance, argValues);
            if (result is Task task)
            {
                // Faults in an awaited task are rethrown here.
                await task.ConfigureAwait(false);
                if (ReturnType == typeof(Task))
                {
                    return null;
                }
                // Task<T> return type: read Result off the completed task.
                return task.GetType().GetProperty("Result")?.GetValue(task);
            }
            return result;
        }

        private static object GetDefault(ArgumentInfo info)
        {
            if (info.HasDefaultValue)
            {
                return info.DefaultValue;
            }
            // Value types without a declared default get their zero value, so no null is passed
            // where a value is required.
            if (info.ArgType.IsValueType) {
                return Activator.CreateInstance(info.ArgType);
            }
            return null;
        }
    }
}
