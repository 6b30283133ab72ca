/*
 * Defines the attributes that mark a method as a web API handler for an entity and HTTP verb, an
 * optional MIME type for its result, and the metadata used to dispatch to it. DispatchKey pairs
 * verb and entity case-insensitively as a lookup key. DispatchInfo holds one handler's target,
 * parameter mapping and path pattern. DispatchInfo.Execute builds the argument array from path
 * segments, the JSON body and query parameters, invokes the method by reflection, and awaits a
 * returned Task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Web.WebApi
{
    /// <summary>Marks a method callable as a web API handler.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiGetAttribute : Attribute, IApiAttribute
    {
        /// <summary>
        /// The entity is stored as given, and the verb is fixed by the attribute type.
        /// </summary>
        public ApiGetAttribute(string entity) { Entity = entity; }
        public string Entity { get; }
        public string Verb => "GET";
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiPostAttribute : Attribute, IApiAttribute
    {
        public ApiPostAttribute(string entity) { Entity = entity; }
        public string Entity { get; }
        public string Verb => "POST";
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiDeleteAttribute : Attribute, IApiAttribute
    {
        public ApiDeleteAttribute(string entity) { Entity = entity; }
        public string Entity { get; }
        public string Verb => "DELETE";
    }

    /// <summary>Optional MIME type for the result of the web API handler.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ApiResultTypeAttribute : Attribute
    {
        public ApiResultTypeAttribute(string mimeType) { MimeType = mimeType; }
        public string MimeType { get; }
    }

    // -- Internal dispatch metadata ------------------------------------------

    internal sealed class DispatchKey : IEquatable<DispatchKey>
    {
        private readonly string verb;
        private readonly string entity;

        public DispatchKey(string verb, string entity)
        {
            // Lowercasing makes "GET"/"get" and "Session"/"session" the same key. A null verb or
            // entity throws here.
            this.verb = verb.ToLowerInvariant();
            this.entity = entity.ToLowerInvariant();
        }

        public bool Equals(DispatchKey other) => other != null && other.verb == verb && other.entity == entity;
        public override bool Equals(object obj) => Equals(obj as DispatchKey);
        /// <summary>
        /// The hash is computed from the lowercased fields, so keys that are equal always hash
        /// alike.
        /// </summary>
        public override int GetHashCode() => 3 * verb.GetHashCode() + 5 * entity.GetHashCode();
    }

    internal sealed class ArgumentInfo
    {
        public string Name;
        public Type ArgType;
        /// <summary>
        /// -1 means the argument is not taken from a path segment.
        /// </summary>
        public int PathIndex = -1;
        /// <summary>
        /// A non-null key means the argument is filled from the query string.
        /// </summary>
        public string QueryKey;
        public bool HasDefaultValue;
        public object DefaultValue;
    }

    internal sealed class DispatchInfo
    {
        public object TargetInstance { get; set; }
        public MethodInfo MethodInfo { get; set; }
        public ArgumentInfo[] ArgInfos { get; set; }
        public Type ReturnType { get; set; }
        /// <summary>Raw value of <see cref="ApiResultTypeAttribute.MimeType"/>, if present.</summary>
        public string RawMimeResultType { get; set; }
        /// <summary>
        /// Order-sensitive argument pattern; null entries match any argument.
        /// </summary>
        public string[] ArgPattern { get; set; }

        /// <summary>Does the given actual argument list match the handler's pattern?</summary>
        public bool MatchesArgPattern(string[] args)
        {
            // Extra actual arguments never match. Missing ones are allowed only where the pattern
            // slot is null. For example, pattern ["items", null] matches ["items"] and
            // ["items","7"], but not ["other"] or ["items","7","x"].
            if (args.Length > ArgPattern.Length) return false;

            for (int i = 0; i < ArgPattern.Length; i++)
            {
                if (ArgPattern[i] != null)
                {
                    if (args.Length <= i || args[i] != ArgPattern[i])
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts the fixed, non-null slots of the pattern.
        /// </summary>
        public int GetNonVariableArgsCount() => ArgPattern.Count(x => x != null);

        public async Task<object> Execute(string[] args, IDictionary<string, string> queryParams, Newtonsoft.Json.Linq.JToken body)
        {
            var passArgs = new object[ArgInfos.Length];

            for (int i = 0; i < ArgInfos.Length; ++i)
            {
                var info = ArgInfos[i];

                if (info.PathIndex >= 0)
                {
                    if (info.PathIndex >= args.Length)
                        throw new InvalidOperationException("Failed to dispatch call: not enough path parameters (failed to map: '" + info.Name + "')");
                    // The segment is converted with the invariant culture, so "42" becomes int 42.
                    // A non-numeric segment throws FormatException.
                    passArgs[i] = Convert.ChangeType(args[info.PathIndex], info.ArgType, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (info.QueryKey != null)
                {
                    // Query-bound arguments start at their default here, and the second pass below
                    // may replace them.
                    passArgs[i] = GetDefault(info);
                }
                else
                {
                    // Match a named JSON property, otherwise last parameter takes whole body, otherwise optional default.
                    if (body is Newtonsoft.Json.Linq.JObject jo && jo.TryGetValue(info.Name, StringComparison.OrdinalIgnoreCase, out var token))
                    {
                        // Property names match ignoring case, so a body {"Name":"x"} fills a
                        // parameter called name.
                        passArgs[i] = token.ToObject(info.ArgType);
                    }
                    else if (i == ArgInfos.Length - 1 && !info.ArgType.IsValueType && info.ArgType != typeof(string) && body != null)
                    {
                        // The whole body is used only for the last parameter, and only when that
                        // parameter is a reference type other than string.
                        passArgs[i] = body.ToObject(info.ArgType);
                    }
                    else
                    {
                        passArgs[i] = GetDefault(info);
                    }
                }
            }

            // Query parameters may override matched arguments.
            if (queryParams != null)
            {
                foreach (var info in ArgInfos)
                {
                    if (info.QueryKey != null && queryParams.TryGetValue(info.QueryKey, out var val) && val != null)
                    {
                        // Array.IndexOf finds this ArgumentInfo's own slot by reference. A null
                        // query value keeps the default already set.
                        passArgs[Array.IndexOf(ArgInfos, info)] = Convert.ChangeType(val, info.ArgType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            // Exceptions thrown by the method come out wrapped in TargetInvocationException, which
            // ApiDispatchHandler unwraps.
            var result = MethodInfo.Invoke(TargetInstance, passArgs);

            if (result is Task task)
            {
                await task.ConfigureAwait(false);
                // For a Task<T>, the Result is read through reflection. A plain Task gives null.
                return ReturnType != typeof(Task)
                    ? task.GetType().GetProperty("Result")?.GetValue(task)
                    : null;
            }
            return result;
        }

        private static object GetDefault(ArgumentInfo info)
        {
            if (info.HasDefaultValue) return info.DefaultValue;
            // Value types get their zero value, for example 0 for int and false for bool.
            return info.ArgType.IsValueType ? Activator.CreateInstance(info.ArgType) : null;
        }
    }
}
