/*
 * A client-side wrapper for one registered remote WPF object. It keeps the handle, the detected
 * role, the WPF type and the object's own property descriptions, and forwards each request to the
 * remote automation service, blocking on the task result. While a cache session is active,
 * visibility, enabled state and child lists are served from CacheSessionContext under keys built
 * from the handle value. Property reads and writes pick the remote property kind (dependency,
 * instance, synthetic or XAML) from a description found on the object or its type, and fall back
 * to a dependency property.
 */
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.Plugin
{
    internal sealed class WpfObjectAutomation
    {
        private readonly WpfType wpfType;
        private readonly IDictionary<string, WpfPropertyDescription> localProperties;

        #region ctor

        public WpfObjectAutomation(WpfAutomationWrapper wpf, WpfHandle handle)
        {
            // The handle must point to a registered object and carry aux data, because role, type,
            // local properties and the cache prefill are all read from it.
            if (handle.Value == WpfHandle.HandleNotSet) throw new ArgumentException("handle must point to register object", "handle");
            if (handle.Aux == null) throw new ArgumentException("handle's Aux data must be set", "handle");

            this.WpfAutomation = wpf ?? throw new ArgumentNullException("wpf");
            // Only the handle value is kept; the aux data is dropped once its parts have been
            // copied into fields.
            this.Handle = new WpfHandle(handle.Value, null);
            this.Role = handle.Aux.DetectedRole;
            this.wpfType = handle.Aux.WpfType;
            // Keys ignore case. When a name repeats, the conflict handler offers
            // "Name$PropertyType" as the key (for example Width$InstanceProperty), and offers no
            // key if that one is taken too.
            this.localProperties = handle.Aux.LocalProperties.ToDictionaryWithConflictHandler(
                StringComparer.InvariantCultureIgnoreCase,
                x => x.Name, x => x,
                (dict, value) =>
                {
                    var newKey = $"{value.Name}${value.PropertyType}";
                    return !dict.ContainsKey(newKey) ? Opt.From(newKey) : Opt<string>.None;
                });

            // Prefill cache with values from aux data.
            // This means in caching sessions the TypeInfo is always cached and also
            // commonly needed values such as visibility status
            if (CacheSessionContext.IsActive)
            {
                // Only values present in the aux data are prefilled; IsVisible and
                // GetDependencyPropertyValue("IsEnabled") read them back through FromCache.
                if (handle.Aux.IsVisible.HasValue) CacheSessionContext.Set(GetKey("IsVisible"), handle.Aux.IsVisible.Value);
                if (handle.Aux.IsEnabled.HasValue) CacheSessionContext.Set(GetKey("IsEnabled"), handle.Aux.IsEnabled.Value);
            }
        }

        #endregion ctor

        #region Properties

        public WpfAutomationWrapper WpfAutomation { get; }

        public WpfHandle Handle { get; }

        public DetectedRole Role { get; }

        /// <summary>
        /// The type name is the first entry of the static type lineage.
        /// </summary>
        public string FullTypeName { get => GetTypeInfo().TypeLineage.Value[0].TypeName; }

        public IEnumerable<WpfPropertyDescription> LocalProperties { get => localProperties.Values; }

        #endregion Properties

        #region Delegate-Methods

        /// <summary>
        /// Like the other delegates, this waits synchronously on the remote task's Result.
        /// </summary>
        public Res<Unit, WpfError> BringIntoView() => WpfAutomation.Wpf.BringIntoView(Handle).Result;

        public Res<Unit, WpfError> SetFocus() => WpfAutomation.Wpf.SetFocus(Handle).Result;

        public Res<RxRect, WpfError> GetScreenRectangle() => WpfAutomation.Wpf.GetScreenRectangle(Handle).Result;

        public Res<WpfHandle[], WpfError> GetChildren(WpfHandle? apparentParent)
        {
            if (!CacheSessionContext.IsActive)
            {
                return WpfAutomation.Wpf.GetChildren(Handle, apparentParent).Result;
            }
            // try to get from cache
            var configurationId = this.WpfAutomation.TreeBuildConfiguration?.GetHashCode() ?? 0;
            // The key includes the apparent parent's handle value (or "none") and the hash of the
            // tree build configuration (0 when there is none); for handle 42, parent 7 and hash
            // 123 it is "42-GetChildren$7$cfg123".
            var cacheKey = GetKey($"GetChildren${(apparentParent.HasValue ? apparentParent.Value.Value.ToString() : "none")}$cfg{configurationId.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            if (CacheSessionContext.TryGetValue(cacheKey, out var result)) return ((Res<WpfHandle[], WpfError>)result);
            // invoke if necessary and put in cache
            var res = WpfAutomation.Wpf.GetChildren(Handle, apparentParent).Result;
            // The result is stored whether it succeeded or failed, so within a session a failed
            // call is not repeated either.
            CacheSessionContext.Set(cacheKey, res);
            return res;
        }

        public WpfTypeInfo GetTypeInfo() => WpfAutomation.GetStaticTypeInfo(this.wpfType);

        public Res<bool, WpfError> IsAlive() => WpfAutomation.Wpf.IsAlive(Handle).Result;

        /// <summary>
        /// FromCache returns null outside a session or on a miss, which falls through to the remote
        /// call.
        /// </summary>
        public Res<bool, WpfError> IsVisible() => FromCache<bool>("IsVisible") ?? WpfAutomation.Wpf.IsVisible(Handle).Result;

        public Res<string, WpfError> GetXaml(string propertyName) => WpfAutomation.Wpf.GetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.XamlProperty, propertyName)).Result.Map(x => x as string);

        public Res<Unit, WpfError> SetXaml(string propertyName, string xamlText) => WpfAutomation.Wpf.SetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.XamlProperty, propertyName), xamlText).Result;

        public Res<object, WpfError> GetPropertyValue(string name)
        {
            var desc = TryGetPropertyDescription(name);
            // A dependency-property description breaks out of the switch, and so does a missing
            // description; both end in the dependency-property read below.
            if (desc != null) switch (desc.Value.PropertyType)
                {
                    case WpfPropertyType.DependencyProperty: break;
                    case WpfPropertyType.InstanceProperty: return GetInstancePropertyValue(name);
                    case WpfPropertyType.SyntheticProperty: return GetSyntheticPropertyValue(name);
                    case WpfPropertyType.XamlProperty: return GetXaml(name).Map(x => x as object);
                }
            return GetDependencyPropertyValue(name);
        }

        public IDictionary<string, object> GetPropertyValues(IEnumerable<string> names)
        {
            var refs = GetPropertyRefs(names).ToArray();
            // Individual failures become null values, and names and results are paired by
            // position.
            var results = WpfAutomation.Wpf.GetPropertyValues(Handle, refs).Result.Select(r => r.IsOk ? r.Unwrap() : null);
            // Repeated names make ToDictionary throw an ArgumentException.
            return names.Zip(results, (k, v) => new { k, v })
                .ToDictionary(x => x.k, x => x.v);
        }

        public Res<Unit, WpfError> SetPropertyValue(string name, object value)
        {
            // Unlike reads, writes look only at the object's own descriptions and not at type
            // descriptions; an unknown name is written as a dependency property.
            if (localProperties.TryGetValue(name, out var desc)) switch (desc.PropertyType)
                {
                    case WpfPropertyType.DependencyProperty: return SetDependencyPropertyValue(name, value);
                    case WpfPropertyType.InstanceProperty: return SetInstancePropertyValue(name, value);
                    case WpfPropertyType.SyntheticProperty: return SetSyntheticPropertyValue(name, value);
                    // XAML properties take only string values; anything else throws
                    // ArgumentOutOfRangeException.
                    case WpfPropertyType.XamlProperty: if (!(value is string)) throw new ArgumentOutOfRangeException("value", "value must be a string"); return SetXaml(name, value as string);
                    default: throw new NotSupportedException();
                }
            return SetDependencyPropertyValue(name, value);
        }

        public Res<Unit, WpfError> SetSyntheticPropertyValue(string name, object value) => WpfAutomation.Wpf.SetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.SyntheticProperty, name), value).Result;

        public Res<object, WpfError> GetSyntheticPropertyValue(string name) => WpfAutomation.Wpf.GetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.SyntheticProperty, name)).Result;

        public Res<object, WpfError> GetInstancePropertyValue(string name) => WpfAutomation.Wpf.GetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.InstanceProperty, name)).Result;

        public Res<Unit, WpfError> SetInstancePropertyValue(string name, object value) => WpfAutomation.Wpf.SetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.InstanceProperty, name), value).Result;

        public Res<object, WpfError> GetDependencyPropertyValue(string name)
        {
            // Only IsEnabled is served from the session cache; every other dependency property
            // always goes remote.
            if (name == "IsEnabled")
            {
                var res = FromCache<object>(name);
                if (res != null) return res;
            }
            return WpfAutomation.Wpf.GetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.DependencyProperty, name)).Result;
        }

        public Res<Unit, WpfError> SetDependencyPropertyValue(string name, object value) => WpfAutomation.Wpf.SetPropertyValue(Handle, new WpfPropertyRef(WpfPropertyType.DependencyProperty, name), value).Result;

        public Res<object, WpfError> InvokeMethod(string name, params object[] arguments) => WpfAutomation.Wpf.InvokeMethod(Handle, name, AutomationArgumentInfo.From(arguments)).Result;

        public Res<bool, WpfError> ReleaseUiaResources() => WpfAutomation.Wpf.ReleaseUiaResources().Result;

        #endregion Delegate-Methods

        #region Supporting-Methods-

        /// <summary>
        /// A description on the object takes precedence over one from the type; null means neither
        /// has one.
        /// </summary>
        private WpfPropertyDescription? TryGetPropertyDescription(string name)
        {
            // First try to get from object, only if not possible try to get from type.
            if (localProperties.TryGetValue(name, out var desc)) return desc;
            return WpfAutomation.TryGetPropertyInfo(this.wpfType, name);
        }

        #region Caching-

        private Res<TValue, WpfError> FromCache<TValue>(string name)
        {
            if (CacheSessionContext.IsActive && CacheSessionContext.TryGetValue(GetKey(name), out var cachedObj))
            {
                // The cached object is cast to TValue, so a value of another type throws
                // InvalidCastException.
                return WpfResult.From((TValue)cachedObj);
            }
            return null;
        }

        /// <summary>
        /// Keys have the form "handle-name", for example "42-IsVisible", so each remote object has
        /// its own cache entries.
        /// </summary>
        private string GetKey(string name) => this.Handle.Value + "-" + name;

        #endregion Caching-

        private IEnumerable<WpfPropertyRef> GetPropertyRefs(IEnumerable<string> localNames)
        {
            foreach (var localName in localNames)
            {
                var desc = TryGetPropertyDescription(localName);
                if (desc != null) switch (desc.Value.PropertyType)
                    {
                        // The continue skips the dependency-property yield; dependency properties
                        // and names without a description reach the yield after the switch.
                        case WpfPropertyType.InstanceProperty: yield return new WpfPropertyRef(WpfPropertyType.InstanceProperty, localName); continue;
                        case WpfPropertyType.SyntheticProperty: yield return new WpfPropertyRef(WpfPropertyType.SyntheticProperty, localName); continue;
                        case WpfPropertyType.XamlProperty: yield return new WpfPropertyRef(WpfPropertyType.XamlProperty, localName); continue;
                        default: break;
                    }
                yield return new WpfPropertyRef(WpfPropertyType.DependencyProperty, localName);
            }
        }

        #endregion Supporting-Methods-
    }
}
