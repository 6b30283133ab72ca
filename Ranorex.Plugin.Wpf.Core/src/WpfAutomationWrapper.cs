/*
 * Wraps a WPF automation object and caches, per WPF type, the type info and a by-name map of its
 * properties, so each type is fetched from the automation once. Both caches live in one context
 * that is reached only through a lock scope. The tree build configuration is passed to the
 * automation only when a different non-null value is set, and the setter blocks until that remote
 * call returns.
 */
using System;

using Ranorex.Common.Threading;

using Ranorex.Plugin.Wpf;

using Ranorex.Plugin.Wpf.Core;

using System.Collections.Generic;

using System.Linq;

namespace Ranorex.Plugin;

/// <summary>
/// Supports creation and access to <see cref="IWpfAutomation"/>s.
/// </summary>
internal sealed class WpfAutomationWrapper {
    private static readonly NLog.Logger log = Ranorex.Core.LoggerFactory.Get();


    ///<summary>Create a new wrapper.</summary>
    public WpfAutomationWrapper(IWpfAutomation automation) {
        Wpf = automation ?? throw new ArgumentNullException(nameof(automation));
    }


    /// <summary>Access to the wpf automation.</summary>
    public IWpfAutomation Wpf { get; }


    /// <summary>
    /// The tree build configuration passed on to the wpf automation.
    /// </summary>
    public TreeBuildConfiguration? TreeBuildConfiguration {
        get => _TreeBuildConfiguration;
        set {
            // A null value is ignored, so this setter cannot clear the configuration. An equal
            // value causes no remote call.
            if (value is null) return;
            if (value.Equals(_TreeBuildConfiguration)) return;
            log.Trace("Set new TreeBuildConfiguration: {0}", value);
            _TreeBuildConfiguration = value;
            Wpf.SetTreeBuildConfiguration(value).Result.UnwrapWpf();
        }
    }
    private TreeBuildConfiguration? _TreeBuildConfiguration = null;

    /// <summary>Get the info about properties supported by a wpf type.</summary>
    public WpfTypeInfo GetStaticTypeInfo(WpfType wpfType) {
        using IWriteScope<Context> ctxS = context.Access();
        return GetStaticTypeInfo(ctxS, wpfType);
    }

    /// <summary>
    /// Return the name and type of a supported property identified by its name.
    /// </summary>
    public WpfPropertyDescription? TryGetPropertyInfo(WpfType wpfType, string propertyName) {
        using IWriteScope<Context> ctxS = context.Access();
        // On a cache miss, the type info is loaded with the scope already held, which fills both
        // caches, and then the property map is looked up again.
        if (!ctxS.Value.CachedPropertyInfo.TryGetValue(wpfType, out Dictionary<string, WpfPropertyDescription>? properties)) {
            _ = GetStaticTypeInfo(ctxS, wpfType);
            if (!ctxS.Value.CachedPropertyInfo.TryGetValue(wpfType, out properties)) return null;
        }
        if (!properties.TryGetValue(propertyName, out WpfPropertyDescription result)) return null;
        return result;
    }

    private WpfTypeInfo GetStaticTypeInfo(IWriteScope<Context> ctxS, WpfType wpfType) {
        // The type info is stored before the property map is built. Property names become
        // dictionary keys under the default comparer, so lookups are case-sensitive.
        if (!ctxS.Value.CachedTypeInfo.TryGetValue(wpfType, out WpfTypeInfo typeInfo)) {
            typeInfo = Wpf.GetTypeInfo(wpfType).Result.UnwrapWpf();
            ctxS.Value.CachedTypeInfo[wpfType] = typeInfo;
            ctxS.Value.CachedPropertyInfo[wpfType] = typeInfo.Properties.ToDictionary(x => x.Name, x => x);
        }
        return typeInfo;
    }

    private sealed class Context {
        public Dictionary<WpfType, WpfTypeInfo> CachedTypeInfo { get; } = [];
        public Dictionary<WpfType, Dictionary<string, WpfPropertyDescription>> CachedPropertyInfo { get; } = [];
        public Dictionary<int, TreeBuildConfiguration> TreeBuildConfigurations { get; } = [];
    }

    private readonly Locked<Context> context = Locked.From(new Context());
}
