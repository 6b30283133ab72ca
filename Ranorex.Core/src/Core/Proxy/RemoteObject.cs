/*
 * Base for objects that stand in for an object reached through an opaque handle, such as one in
 * another process or UI technology. Subclasses supply raw access (property reads, list item reads,
 * property writes, method calls), a type lineage and descriptions of properties and methods. From
 * those descriptions the base lazily builds case-insensitive lookup maps. It parses path
 * expressions such as "a.b[2].c" into segments, walks intermediate segments through nested
 * RemoteObjects, and then reads, writes or invokes on the last one. The same metadata drives a
 * TypeConverter for property grids and the creation of attribute and action descriptors. Disposal
 * forwards once to the subclass, after which accessors throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Libs;

namespace Ranorex.Core.Proxy
{
    /// <summary>
    /// Base class of an object to expose in a remote process.
    /// </summary>
    [TypeConverter(typeof(RemoteObjectTypeConverter))]
    public abstract class RemoteObject : IDisposable
    {
        private static readonly Logger logger = LoggerFactory.Get();

        /// <summary>
        /// Describes one remote property as listed by GetMethodAndPropertyInfos. DisplayName is the
        /// case-insensitive lookup key, while DefaultWeight and WeightResolving are copied into the
        /// AttributeDescriptor built by AddDynamicAttributesAndActions.
        /// </summary>
        public class PropertyInfo
        {
            public CaseInsensitiveString DisplayName { get; set; }

            public string InternalName { get; set; }

            public string InternalType { get; set; }

            public Type Type { get; set; }

            public bool ReadOnly { get; set; }

            public IntPtr? RawPtr { get; set; }

            public int? DefaultWeight { get; set; }

            public EventHandler<AttributeDescriptor.WeightResolvingEventArgs> WeightResolving;
        }

        /// <summary>
        /// Methods that share a DisplayName are grouped as overloads in MethodMap, and the count
        /// and types of Args drive ResolveOverloads.
        /// </summary>
        public class MethodInfo
        {
            public CaseInsensitiveString DisplayName { get; set; }

            public string InternalName { get; set; }

            public Type ReturnType { get; set; }

            public string InternalReturnType { get; set; }

            public ArgumentInfo[] Args { get; set; }

            public IntPtr? RawPtr { get; set; }
        }

        public class ArgumentInfo
        {
            public string Name { get; set; }

            public Type Type { get; set; }

            public string InternalType { get; set; }
        }

        /// <summary>
        /// Makes a RemoteObject expandable in property grids with one descriptor per metadata
        /// property; any other value falls back to the base converter's properties.
        /// </summary>
        public class RemoteObjectTypeConverter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
                Attribute[] attributes)
            {
                var remObj = value as RemoteObject;
                if (remObj == null)
                {
                    return base.GetProperties(context, value, attributes);
                }

                var collection = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
                // Reading meta.Value builds the metadata on first use, which calls into the
                // subclass and can throw RanorexException.
                foreach (var kvp in remObj.meta.Value.PropertyMap)
                {
                    collection.Add(new RemoteObjectPropertyDescriptor(remObj, kvp.Value));
                }

                return collection;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return false;
            }
        }

        /// <summary>
        /// Routes grid reads and writes through Get and Set by display name, so path parsing and
        /// error handling match the indexer. Values are typed as object, cannot be reset and are
        /// never serialized.
        /// </summary>
        internal class RemoteObjectPropertyDescriptor : PropertyDescriptor
        {
            private readonly RemoteObject remObj;
            private readonly PropertyInfo info;

            public RemoteObjectPropertyDescriptor(RemoteObject remoteObject, PropertyInfo info)
                : base(info.DisplayName.ToString(), new Attribute[0])
            {
                this.info = info;
                remObj = remoteObject;
            }

            public override Type ComponentType
            {
                get { return remObj.GetType(); }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override Type PropertyType
            {
                get { return typeof(object); }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                var remObj = component as RemoteObject;
                // Queries the component passed in rather than the captured object; a component
                // that is not a RemoteObject yields null.
                return remObj == null ? null : remObj.Get(info.DisplayName.ToString());
            }

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
                var remObj = component as RemoteObject;
                if (remObj != null)
                {
                    remObj.Set(info.DisplayName.ToString(), value);
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        /// <summary>
        /// Identity of the remote object. It must be non-null, and ToString, Equals and GetHashCode
        /// all rely on it.
        /// </summary>
        protected readonly object handle;

        private readonly object metaDataLock = new object();
        /// <summary>
        /// Creating the metadata on first access rather than in the constructor means
        /// GetMethodAndPropertyInfos runs only after subclass constructors have finished.
        /// </summary>
        private readonly Lazy<MetaData> meta;

        public RemoteObject(object handle)
        {
            if (handle == null)
                throw new ArgumentNullException(nameof(handle));
            this.handle = handle;
            meta = Lazy.From(CreateMetaData, true);
        }

        public abstract object GetRawProperty(PropertyInfo prop);

        public abstract object GetRawListItem(int idx);

        public abstract void SetRawProperty(PropertyInfo prop, object value);

        public abstract object InvokeRawMethod(MethodInfo method, params object[] args);

        protected abstract string GetTechName();

        protected abstract string[] GetTypeLineage();

        protected abstract void GetMethodAndPropertyInfos(List<PropertyInfo> props, List<MethodInfo> methods);

        private string[] lineage;

        /// <summary>
        /// Fetched from the subclass once and then cached. TypeName reads element 0, so the
        /// subclass must return a non-empty array.
        /// </summary>
        public string[] TypeLineage
        {
            get
            {
                if (lineage == null)
                {
                    lineage = GetTypeLineage();
                }

                return lineage;
            }
        }

        public string TypeName
        {
            get { return TypeLineage[0]; }
        }

        public object this[string propName]
        {
            get { return Get(propName); }
            set { Set(propName, value); }
        }

        /// <summary>
        /// Direct cast: a null result cast to a value type T throws, and a value of another type
        /// throws InvalidCastException.
        /// </summary>
        public T Get<T>(string propName)
        {
            return (T) Get(propName);
        }

        /// <summary>
        /// A missing intermediate object or any failure along the path yields null rather than an
        /// exception; see GetPropertyInternal.
        /// </summary>
        public object Get(string propName)
        {
            if (string.IsNullOrEmpty(propName))
            {
                throw new ArgumentException("propName cannot be empty.");
            }

            string[] propertyNames = ParseExpression(propName);
            string dummy;
            return GetPropertyInternal(propertyNames, out dummy);
        }

        /// <summary>
        /// Unlike Get, Set throws RanorexException when the target cannot be reached or the write
        /// fails.
        /// </summary>
        public void Set(string propName, object value)
        {
            if (string.IsNullOrEmpty(propName))
            {
                throw new ArgumentException("propName cannot be empty.");
            }

            string[] propertyNames = ParseExpression(propName);
            SetPropertyInternal(propertyNames, value);
        }

        /// <summary>
        /// The name is not checked for null or empty here; such input fails inside ParseExpression
        /// when it reads the first character.
        /// </summary>
        public object Invoke(string methodName, params object[] args)
        {
            var invokePath = ParseExpression(methodName);
            return InvokeMethodInternal(invokePath, args);
        }

        /// <summary>
        /// Adds one AttributeDescriptor per property and one ActionDescriptor per method overload,
        /// so overloads share the same action name. A missing DefaultWeight becomes 0, and a null
        /// ReturnType gives no return descriptor. Property and argument Types must be non-null
        /// because their names are read.
        /// </summary>
        public void AddDynamicAttributesAndActions(IList<AttributeDescriptor> attributes, IList<ActionDescriptor> actions)
        {
            foreach (var kvp in meta.Value.PropertyMap)
            {
                var description = $"The {GetTechName()} {TypeName}.{kvp.Value.InternalName} property of type {kvp.Value.Type.Name}.";
                var attribDesc = new AttributeDescriptor(kvp.Key.ToString(), description, kvp.Value.Type, kvp.Value.DefaultWeight ?? 0, kvp.Value.ReadOnly);
                if (kvp.Value.WeightResolving != null)
                {
                    attribDesc.WeightResolving += kvp.Value.WeightResolving;
                }

                attributes.Add(attribDesc);
            }

            foreach (var methodGroup in meta.Value.MethodMap)
            {
                var methodName = methodGroup.Key.ToString();
                foreach (var method in methodGroup.Value)
                {
                    var argumentDescriptor = new List<ActionDescriptor.Argument>();
                    foreach (var arg in method.Args)
                    {
                        argumentDescriptor.Add(new ActionDescriptor.Argument(arg.Name, arg.Type,
                            $"A method argument of type {arg.Type.Name}."));
                    }

                    var description = $"The {GetTechName()} {TypeName}.{method.InternalName} method.";
                    var returnValDescriptor = (method.ReturnType != null ?
                        new ActionDescriptor.Argument("returns", method.ReturnType, "Return value.") : null);

                    var actionDesc = new ActionDescriptor(methodName, description, returnValDescriptor, argumentDescriptor);
                    actions.Add(actionDesc);
                }
            }
        }

        public override string ToString()
        {
            // E.g. a tech name "X" and handle 42 give "{X-RemoteObject:42}".
            return "{" + GetTechName() + "-RemoteObject:" + handle + "}";
        }

        /// <summary>
        /// Two objects are equal when they have the same runtime type and equal handles, which
        /// matches GetHashCode using the handle alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == this))
                return true;

            return obj != null && obj.GetType() == GetType() && handle.Equals(((RemoteObject) obj).handle);
        }

        public override int GetHashCode()
        {
            return handle.GetHashCode();
        }

        /// <summary>
        /// Runs when Dispose was never called or Dispose(true) threw, since SuppressFinalize is
        /// reached only after a successful Dispose(true).
        /// </summary>
        ~RemoteObject()
        {
            Dispose(false);
        }

        protected abstract void Dispose(bool disposing);

        private bool released;

        /// <summary>
        /// Exceptions from Dispose(true) are logged at trace level and swallowed. released then
        /// stays false, so a later Dispose retries and the finalizer still runs.
        /// </summary>
        public void Dispose()
        {
            if (released)
            {
                return;
            }

            try
            {
                Dispose(true);
                released = true;
                GC.SuppressFinalize(this);
            }
            catch (Exception exc)
            {
                // Do not throw on deletion
                logger.Trace(() =>
                    {
                        return
                            $"Unexpected exception while disposing RemoteObject '{handle}'. {ExceptionHelper.PrettyExceptionToString(exc, true)}";
                    });
            }
        }

        #region static Helper Functions

        /// <summary>
        /// A leading '#' keeps the whole expression as one segment. Otherwise brackets become dots,
        /// empty segments are dropped and each segment is trimmed of spaces and quotes. E.g.
        /// "Items['x'].Count" becomes "Items.'x'.Count" and then ["Items", "x", "Count"], and
        /// "Rows[2]" becomes ["Rows", "2"].
        /// </summary>
        private static string[] ParseExpression(string propertyName)
        {
            if(propertyName[0] == '#') {
                return new [] { propertyName };
            }

            // replace [ ] with .
            propertyName = propertyName.Replace("]", string.Empty).Replace("[", ".");

            // split at .
            var path = propertyName.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < path.Length; ++i)
            {
                path[i] = path[i].Trim(new[] { ' ', '\'', '"' });
            }

            return path;
        }

        /// <summary>
        /// A single candidate is returned as is. Otherwise only overloads whose parameter count
        /// equals args.Length are kept, and the first overload is the fallback when none remain.
        /// Among several, the first whose parameter types equal the exact runtime types of all
        /// arguments wins; a null argument or a derived type matches nothing. E.g. with (int) and
        /// (string) overloads, args {"x"} selects (string), while {null} falls to the first listed.
        /// </summary>
        private static MethodInfo ResolveOverloads(object[] args, List<MethodInfo> methodInfos)
        {
            if (methodInfos.Count == 1)
            {
                return methodInfos[0];
            }

            var filteredMethodInfoList = new List<MethodInfo>();
            foreach (var methodInfo in methodInfos)
            {
                if (args.Length == methodInfo.Args.Length)
                {
                    filteredMethodInfoList.Add(methodInfo);
                }
            }

            if (filteredMethodInfoList.Count == 0)
            {
                return methodInfos[0];
            }

            if (filteredMethodInfoList.Count == 1)
            {
                return filteredMethodInfoList[0];
            }

            // More than one method with the same method name and same number of agruments.
            // Resolve overload based on types of arguments.
            foreach (var methodInfo in filteredMethodInfoList)
            {
                var typesMatch = true;
                for (int i = 0; i < methodInfo.Args.Length; i++)
                {
                    typesMatch &= args[i] != null && methodInfo.Args[i].Type == args[i].GetType();
                }

                if (typesMatch == true)
                {
                    return methodInfo;
                }
            }

            return filteredMethodInfoList[0];
        }

        /// <summary>
        /// Returns all segments but the last, e.g. ["a", "b", "c"] gives ["a", "b"]; an empty array
        /// is returned unchanged.
        /// </summary>
        static string[] GetPrefix(string[] s)
        {
            if (s.Length < 1)
            {
                return s;
            }

            var ret = new string[s.Length - 1];
            Array.Copy(s, ret, s.Length - 1);
            return ret;
        }

        static string GetTail(string[] s)
        {
            if (s.Length < 1)
            {
                throw new ArgumentException("No property or method names were specified.", nameof(s));
            }

            return s[s.Length - 1];
        }

        #endregion

        #region Internal Getter and Setter

        /// <summary>
        /// Walks the segments starting from this object. A segment that parses as an int reads a
        /// list item, and any other segment reads a property through the metadata. Each
        /// intermediate value must be a RemoteObject, otherwise null is returned. Subclass
        /// exceptions are logged at debug level and also give null. currentExpr holds the path up
        /// to the segment being processed, which callers put into error messages. An empty path
        /// returns this object, so one-segment Set and Invoke act on the object itself.
        /// </summary>
        private object GetPropertyInternal(string[] propNames, out string currentExpr)
        {
            RemoteObject remObj = this;
            currentExpr = string.Empty;
            ThrowIfReleased();

            if (propNames.Length == 0)
            {
                return this;
            }

            for (int i = 0; i < propNames.Length; i++)
            {
                object newObj = null;
                var name = propNames[i];
                currentExpr = string.Join(".", propNames, 0, i + 1);

                try
                {
                    int idx;
                    // E.g. "2" from "Rows[2]" is a list index, so a property whose name is all
                    // digits cannot be reached by this path syntax.
                    if (int.TryParse(name, out idx))
                    {
                        newObj = remObj.GetRawListItem(idx);
                    }
                    else
                    {
                        newObj = remObj.GetRawProperty(remObj.GetInternalPropertyInfo(name));
                    }
                }
                catch (Exception exc)
                {
                    logger.Debug(
                        $"Unexpected exception while retrieving property '{currentExpr}' from RemoteObject '{handle}'. {ExceptionHelper.PrettyExceptionToString(exc, true)}");
                    return null;
                }

                if (i == propNames.Length - 1)
                {
                    return newObj;
                }

                if (!(newObj is RemoteObject))
                {
                    return null;
                }

                remObj = (RemoteObject) newObj;
            }

            return null;
        }

        /// <summary>
        /// Resolves all but the last segment to a target and writes the last segment as a property
        /// on it; a numeric last segment is still treated as a property name. The read-only check
        /// applies only when the metadata gives a Type. An unknown name reaches SetRawProperty as a
        /// bare PropertyInfo. RanorexException passes through unchanged, and other exceptions are
        /// wrapped in one.
        /// </summary>
        private void SetPropertyInternal(string[] propNames, object value)
        {
            ThrowIfReleased();
            string lastPropExpr;
            var target = GetPropertyInternal(GetPrefix(propNames), out lastPropExpr) as RemoteObject;
            if (target != null)
            {
                var propName = GetTail(propNames);
                var propInfo = target.GetInternalPropertyInfo(propName);

                if (propInfo.Type != null && propInfo.ReadOnly == true)
                {
                    throw new RanorexException($"The property '{propName}' on RemoteObject '{target.handle}' is readonly.");
                }

                try
                {
                    target.SetRawProperty(propInfo, value);
                }
                catch (RanorexException)
                {
                    throw;
                }
                catch (Exception exc)
                {
                    logger.Trace(
                        $"Unexpected exception while setting property '{propName}' on RemoteObject '{target.handle}'. {ExceptionHelper.PrettyExceptionToString(exc, true)}");
                    throw new RanorexException($"Failed to set property '{propName}' on RemoteObject '{target.handle}'. ", exc);
                }
            }
            else
            {
                throw new RanorexException(
                    $"Failed to set property '{string.Join(".", propNames)}' on RemoteObject '{handle}'. Failed to retrieve target object '{lastPropExpr}'.");
            }
        }

        /// <summary>
        /// Resolves the target the same way as SetPropertyInternal. An unknown method name reaches
        /// InvokeRawMethod as a MethodInfo with only InternalName set, so its Args is null.
        /// </summary>
        private object InvokeMethodInternal(string[] methodNames, object[] args)
        {
            ThrowIfReleased();
            string lastPropExpr;
            var target = GetPropertyInternal(GetPrefix(methodNames), out lastPropExpr) as RemoteObject;
            if (target != null)
            {
                var methodName = GetTail(methodNames);

                try
                {
                    return target.InvokeRawMethod(target.GetInternalMethodInfo(methodName, args), args);
                }
                catch (RanorexException)
                {
                    throw;
                }
                catch (Exception exc)
                {
                    logger.Trace(
                        $"Unexpected exception while invoking method '{methodName}' on RemoteObject '{target.handle}'. {ExceptionHelper.PrettyExceptionToString(exc, true)}");
                    throw new RanorexException($"Invoking method '{methodName}' on RemoteObject '{target.handle}' threw an exception.", exc);
                }
            }

            throw new RanorexException(
                $"Failed to invoke method '{string.Join(".", methodNames)}' on RemoteObject '{handle}'. Failed to retrieve target object '{lastPropExpr}'.");
        }

        /// <summary>
        /// Lookup is case-insensitive on display name. An unknown name yields a PropertyInfo
        /// carrying only InternalName, so Type is null and ReadOnly is false.
        /// </summary>
        private PropertyInfo GetInternalPropertyInfo(string propertyName)
        {
            PropertyInfo externalProperty;
            if (meta.Value.PropertyMap.TryGetValue(propertyName, out externalProperty))
            {
                return externalProperty;
            }
            return new PropertyInfo { InternalName = propertyName };
        }

        private MethodInfo GetInternalMethodInfo(string methodName, object[] args)
        {
            List<MethodInfo> retMethodInfoList;
            if (meta.Value.MethodMap.TryGetValue(methodName, out retMethodInfoList))
            {
                return ResolveOverloads(args, retMethodInfoList);
            }
            return new MethodInfo { InternalName = methodName };
        }

        #endregion

        #region Meta Data

        private class MetaData
        {
            public Dictionary<string, PropertyInfo> PropertyMap;
            public Dictionary<string, List<MethodInfo>> MethodMap;
        }

        /// <summary>
        /// Because keys ignore case, properties whose display names differ only in case collide,
        /// and the last one listed wins. Methods with equal names are collected in listed order as
        /// overloads. Exceptions other than RanorexException are wrapped with the handle in the
        /// message.
        /// </summary>
        private MetaData CreateMetaData()
        {
            try
            {
                var props = new List<PropertyInfo>();
                var funcs = new List<MethodInfo>();
                GetMethodAndPropertyInfos(props, funcs);

                var propertyMap =
                    new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
                var methodMap =
                    new Dictionary<string, List<MethodInfo>>(StringComparer.OrdinalIgnoreCase);

                foreach (var prop in props)
                {
                    propertyMap[prop.DisplayName.ToString()] = prop;
                }

                foreach (var method in funcs)
                {
                    var methodName = method.DisplayName.ToString();
                    List<MethodInfo> methodInfoList;
                    if (!methodMap.TryGetValue(methodName, out methodInfoList))
                    {
                        methodMap[methodName] = methodInfoList = new List<MethodInfo>();
                    }

                    methodInfoList.Add(method);
                }

                return new MetaData() { PropertyMap = propertyMap, MethodMap = methodMap };
            }
            catch (RanorexException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new RanorexException($"Failed to retrieve metadata for RemoteObject '{handle}'.", exc);
            }
        }

        #endregion

        /// <summary>
        /// released is set only after Dispose(true) succeeds, so an object whose disposal threw
        /// stays usable.
        /// </summary>
        private void ThrowIfReleased()
        {
            if (released)
            {
                throw new ObjectDisposedException("The object has been disposed and can no longer be used.");
            }
        }
    }
}
