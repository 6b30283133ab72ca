/*
 * Represents one WPF object hosted inside a Win32 window as a Ranorex flavor element, wrapping a
 * remote proxy and passing most work to a strategy and a role object. Attribute reads, attribute
 * writes and action invocations are routed by the handler kind the strategy returns for each name:
 * the role, the strategy itself, or the containing Win32 element. Reads of live remote state go
 * through WithZombieCheck. A JustDiedException during an action or attribute write marks the
 * element dead through IZombieable and is rethrown as a failure exception. A fixed set of action
 * names edits the WpfConfiguration type-name lists, appending or removing this element's remote
 * type name.
 */
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The flavor element for WPF elements.
    /// </summary>
    internal sealed class WpfFlavorElement : FlavorElement, IZombieable, IWin32FlavorElementEquivalent
    {
        /// <summary>
        /// InvokeAction compares these names against the upper-cased action name, so each constant
        /// must stay entirely upper case or its case can never match.
        /// </summary>
        internal const string AddToNeverDescendVisualTreeActionName = "RX_ADDTO_NEVERDESCENDVISUAL";
        internal const string AddToDescendVisualTreeActionName = "RX_ADDTO_DESCENDVISUAL";
        internal const string AddToSkipActionName = "RX_ADDTO_IGNORE";
        internal const string AddToSkipOverChildrenActionName = "RX_ADDTO_SKIPOVER_CHILDREN";
        internal const string AddToSkipToChildrenActionName = "RX_ADDTO_SKIPTO_CHILDREN";
        internal const string AddToSkipToSingleChildActionName = "RX_ADDTO_SKIPTO_SINGLECHILD";
        internal const string RemoveFromNeverDescendVisualTreeActionName = "RX_REMOVEFROM_NEVERDESCENVISUAL";
        internal const string RemoveFromDescendVisualTreeActionName = "RX_REMOVEFROM_DESCENDVISUAL";
        internal const string RemoveFromSkipActionName = "RX_REMOVEFROM_IGNORE";
        internal const string RemoveFromSkipOverChildrenActionName = "RX_REMOVEFROM_SKIPOVER_CHILDREN";
        internal const string RemoveFromSkipToChildrenActionName = "RX_REMOVEFROM_SKIPTO_CHILDREN";
        internal const string RemoveFromSkipToSingleChildActionName = "RX_REMOVEFROM_SKIPTO_SINGLECHILD";

        /// <summary>
        /// Required host window: it receives attribute and action requests routed to
        /// ContainingElement, and EnsureVisible makes it visible before the WPF object is brought
        /// into view.
        /// </summary>
        private readonly Win32FlavorElement containingElement;
        /// <summary>
        /// May be null, since the constructor does not check it; here it is only stored and exposed
        /// through ApparentParent.
        /// </summary>
        private readonly WpfFlavorElement apparentParent;
        private readonly WpfRemoteObject proxy;
        private readonly IWpfElementStrategy strategy;
        private readonly IWpfRole role;
        /// <summary>
        /// Set only through IZombieable.SetDead and never reset, so once dead the element stays
        /// dead.
        /// </summary>
        private bool isDead;

        /// <summary>
        /// Wraps the raw automation object in a new WpfRemoteObject and then runs the main
        /// constructor's checks.
        /// </summary>
        internal WpfFlavorElement(WpfObjectAutomation remote, Win32FlavorElement containingElement, WpfFlavorElement apparentParent, IWpfElementStrategy strategy) :
            this(new WpfRemoteObject(remote), containingElement, apparentParent, strategy)
        {
        }

        internal WpfFlavorElement(WpfRemoteObject proxy, Win32FlavorElement containingElement, WpfFlavorElement apparentParent, IWpfElementStrategy strategy) :
            base("wpf")
        {
            // The proxy, host and strategy are required, but apparentParent is deliberately
            // allowed to be null.
            if (proxy == null)
                throw new ArgumentNullException("proxy");

            if (containingElement == null)
                throw new ArgumentNullException("containingElement");

            if (strategy == null)
                throw new ArgumentNullException("strategy");

            this.containingElement = containingElement;
            this.apparentParent = apparentParent;
            this.proxy = proxy;
            this.strategy = strategy;
            // The role is resolved once from the remote role at construction, so a later change on
            // the remote side is not picked up by this instance.
            this.role = WpfRole.From(this.proxy.Remote.Role);
        }

        bool IZombieable.IsDead
        {
            get { return this.isDead; }
        }

        public WpfRemoteObject WpfRemoteObject
        {
            get
            {
                return this.proxy;
            }
        }

        public override bool Valid
        {
            get
            {
                // Validity comes from the proxy's liveness, not from the isDead flag set by
                // SetDead.
                return proxy.IsAlive;
            }
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                return this.strategy.GetElementRectangle(this);
            }
        }

        public override bool IsClientRectangle
        {
            get
            {
                // Always false, so ElementRectangle is never reported as a client rectangle.
                return false;
            }
        }

        public override bool Visible
        {
            get
            {
                // Errors are ignored during the zombie check; a null result falls back to false,
                // so an unreachable object reads as not visible.
                return (bool?)this.WithZombieCheck(() => { return this.proxy.Remote.IsVisible(); }, ZombieCheckOptions.IgnoreErrors) ?? false;
            }
        }

        public override bool HasFocus
        {
            get
            {
                // Focus counts if either dependency property is true; the second property is only
                // read when IsFocused is false.
                return this.GetBoolProperty("IsFocused") || this.GetBoolProperty("HasEffectiveKeyboardFocus");
            }
        }

        public override bool Enabled
        {
            get
            {
                return (this.WithZombieCheck(() =>
                {
                    // IsEnabled is fetched as a dependency property, and the result may carry an
                    // error instead of a value.
                    var result = proxy.Remote.GetDependencyPropertyValue("IsEnabled");
                    if (result.IsErr)
                    {
                        // A NotImplemented error is turned into a successful null result, so
                        // Enabled quietly becomes false. Any other error is passed unchanged to
                        // WithZombieCheck with its default options.
                        if (result.Err.Value.Error == WpfErrorCase.NotImplemented)
                            return WpfResult.From<object>(null);
                    }

                    return result;
                }) as bool?) ?? false;
            }
        }

        public override EnsureVisibleBehaviorType EnsureVisibleBehavior
        {
            get
            {
                return this.role.EnsureVisibleBehaviorType;
            }
        }

        public Win32FlavorElement Win32FlavorElement
        {
            get { return this.containingElement; }
        }

        internal Win32FlavorElement ContainingElement
        {
            get { return this.containingElement; }
        }

        internal WpfFlavorElement ApparentParent
        {
            get { return this.apparentParent; }
        }

        internal IWpfElementStrategy Strategy
        {
            get { return this.strategy; }
        }

        protected internal override bool DontCache
        {
            get
            {
                // The strategy gives a three-way answer: null defers to the base class, true means
                // cache (DontCache false), and false means DontCache true.
                bool? cache = this.strategy.CacheElementForRelativePathRoot(this);
                if (!cache.HasValue)
                    return base.DontCache;

                return !cache.Value;
            }
        }

        protected internal override int MinPathAttributes
        {
            get
            {
                return this.strategy.MinimumPathAttributeCount;
            }
        }

        void IZombieable.SetDead()
        {
            this.isDead = true;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            return this.strategy.GetLineageToPoint(this, screenLocation, out refineMode);
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = this.role.Role;
            // Order is the strategy's capability names, then the generic WPF capability, then the
            // group capability only when the proxy type name starts with the DepoGroup prefix. For
            // example, a strategy listing one name on a non-group type yields two entries.
            capabilities = this.strategy.CapabilityNames.Concat(Ranorex.Common.Data.Seq.FromValue(WpfCapabilities.wpfCapability.Name)).Concat(this.proxy.TypeName.StartsWith("Ranorex.Plugin.Wpf.DepoGroup") ? Ranorex.Common.Data.Seq.FromValue(WpfCapabilities.wpfGroupCapability.Name) : Enumerable.Empty<string>()).ToArray();
            // No preferred capability is named.
            preferredCap = null;
        }

        public override void Focus()
        {
            this.proxy.SetFocus();
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            attributes = new List<AttributeDescriptor>();
            actions = new List<ActionDescriptor>();
            // The proxy fills both lists. Only attributes are then filtered: any whose display
            // name starts with one of the IgnoreAttributesByPrefix entries is dropped, while
            // actions are returned unfiltered.
            proxy.AddDynamicAttributesAndActions(attributes, actions);

            attributes = attributes.Where(a =>
                WpfConfiguration.IgnoreAttributesByPrefix.All(x => !a.DisplayName.StartsWith(x)))
                .ToList();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // The Ranorex-prefixed group attribute names are translated before the handler lookup,
            // so the strategy sees the internal names.
            name = AdjustNameForGroupAttributes(name);
            WpfRequestHandler handlerType = this.strategy.GetAttributeHandler(name);
            switch (handlerType)
            {
                case WpfRequestHandler.Role:
                    return this.role.GetAttributeValue(this, name);
                case WpfRequestHandler.Strategy:
                    // The boolean result of TryGetAttributeValue is ignored; whatever the out
                    // parameter holds is returned, including its default when the lookup fails.
                    this.strategy.TryGetAttributeValue(this, name, out var result);
                    return result;
                case WpfRequestHandler.ContainingElement:
                    return this.containingElement.GetAttributeValue(element, name);
                default:
                    // Handler kinds other than the three shown are rejected rather than returning
                    // a value.
                    throw new InvalidOperationException("Unknown WpfAttributeHandler: " + handlerType);
            }
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            try
            {
                // Upper-casing with the invariant culture makes the configuration action names
                // match regardless of the caller's casing.
                switch (name.ToUpperInvariant())
                {
                    case AddToNeverDescendVisualTreeActionName:
                        // Each configuration action assigns a new array built from the current
                        // list, replacing the global setting for every element, not just this one.
                        WpfConfiguration.NeverShowVisual = WpfConfiguration.NeverShowVisual
                            .AppendValue(this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case AddToDescendVisualTreeActionName:
                        WpfConfiguration.AlwaysShowVisual = WpfConfiguration.AlwaysShowVisual
                            .AppendValue(this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case AddToSkipActionName:
                        WpfConfiguration.Skip = WpfConfiguration.Skip
                            .AppendValue(this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case AddToSkipOverChildrenActionName:
                        // The leading bar lets skip-over-children entries share the SkipAndDescend
                        // list with plain skip-to-children entries. The matching remove case must
                        // build the same barred string or the entry will not be removed.
                        WpfConfiguration.SkipAndDescend = WpfConfiguration.SkipAndDescend
                            .AppendValue("|" + this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case AddToSkipToChildrenActionName:
                        WpfConfiguration.SkipAndDescend = WpfConfiguration.SkipAndDescend
                            .AppendValue(this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case AddToSkipToSingleChildActionName:
                        WpfConfiguration.SkipAndDescendToSingleChild = WpfConfiguration.SkipAndDescendToSingleChild
                            .AppendValue(this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case RemoveFromNeverDescendVisualTreeActionName:
                        // Removal passes exactly the same string that the matching add case
                        // appended, so add and remove cases must be changed in pairs.
                        WpfConfiguration.NeverShowVisual = WpfEnumerableExtensions.SkipValue(WpfConfiguration.NeverShowVisual,
                            this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case RemoveFromDescendVisualTreeActionName:
                        WpfConfiguration.AlwaysShowVisual = WpfEnumerableExtensions.SkipValue(WpfConfiguration.AlwaysShowVisual,
                            this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case RemoveFromSkipActionName:
                        WpfConfiguration.Skip = WpfEnumerableExtensions.SkipValue(WpfConfiguration.Skip,
                            this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case RemoveFromSkipOverChildrenActionName:
                        WpfConfiguration.SkipAndDescend = WpfEnumerableExtensions.SkipValue(WpfConfiguration.SkipAndDescend,
                            "|" + this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case RemoveFromSkipToChildrenActionName:
                        WpfConfiguration.SkipAndDescend = WpfEnumerableExtensions.SkipValue(WpfConfiguration.SkipAndDescend,
                            this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    case RemoveFromSkipToSingleChildActionName:
                        WpfConfiguration.SkipAndDescendToSingleChild = WpfEnumerableExtensions.SkipValue(WpfConfiguration.SkipAndDescendToSingleChild,
                            this.WpfRemoteObject.TypeName).ToArray();
                        break;
                    default:

                        // Any name that is not a configuration action is routed by the strategy.
                        // Only Role and ContainingElement are accepted here, so a Strategy handler
                        // for an action throws.
                        var handlerType = this.strategy.GetInvokeHandler(name);
                        switch (handlerType)
                        {
                            case WpfRequestHandler.Role:
                                return this.role.InvokeAction(this, name, args);
                            case WpfRequestHandler.ContainingElement:
                                return this.containingElement.InvokeAction(element, name, args);
                            default:
                                throw new InvalidOperationException("Unsupported invoke handler.");
                        }
                }
            }
            catch (JustDiedException)
            {
                ((IZombieable)this).SetDead();
                // A JustDiedException from any branch marks the element dead and becomes an
                // ActionFailedException naming the action; other exceptions propagate unchanged.
                throw new ActionFailedException("Element is invalid.", name, element);
            }

            // Only the configuration actions reach this point, and they report no result.
            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Unlike GetAttributeValue, the name is passed to the strategy exactly as given,
            // without group-attribute translation.
            WpfRequestHandler handlerType = this.strategy.GetAttributeHandler(name);
            switch (handlerType)
            {
                case WpfRequestHandler.Role:
                    try
                    {
                        this.role.SetAttributeValue(this, name, value);
                    }
                    catch (JustDiedException)
                    {
                        ((IZombieable)this).SetDead();
                        // A remote object that dies during the write is marked dead and reported
                        // as a failed attribute set for this name.
                        throw new SetAttributeFailedException("Element is invalid.", name, element);
                    }

                    break;
                case WpfRequestHandler.Strategy:
                    // Attributes answered by the strategy are read-only, so any attempt to set one
                    // fails immediately.
                    throw new InvalidOperationException("Cannot set read-only attribute " + name + ".");
                case WpfRequestHandler.ContainingElement:
                    this.containingElement.SetAttributeValue(element, name, value);
                    break;
                default:
                    throw new InvalidOperationException("Unknown WpfAttributeHandler: " + handlerType);
            }
        }

        public override bool EnsureVisible()
        {
            // The host window is made visible before the WPF object is brought into view inside
            // it; the method then returns true without checking the outcome.
            this.containingElement.EnsureVisible();
            this.proxy.BringIntoView();
            return true;
        }

        public override bool CanReplace(FlavorElement elem)
        {
            // Whether another element may replace this one is decided entirely by the strategy.
            return this.strategy.CanReplace(this, elem);
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The runtime token consists solely of the remote object's handle value.
            return new object[] { this.proxy.Remote.Handle.Value };
        }

        private string AdjustNameForGroupAttributes(string name)
        {
            // Compares against the lower-cased "Ranorex" plus constant, so a match needs the
            // requested name already in lower case; a match is mapped to the lower-cased internal
            // attribute name, and any other name is returned unchanged.
            if (name == ("Ranorex" + DepoGroupCore.GroupLeaderIdAttribute).ToLowerInvariant())
                return DepoGroupCore.GroupLeaderIDAttributeName.ToLowerInvariant();
            if (name == ("Ranorex" + DepoGroupCore.GroupMemberIdsAttribute).ToLowerInvariant())
                return DepoGroupCore.GroupMemberIdsAttributeName.ToLowerInvariant();
            if (name == ("Ranorex" + DepoGroupCore.GroupObjectIdAttribute).ToLowerInvariant())
                return DepoGroupCore.GroupObjectIDAttributeName.ToLowerInvariant();

            return name;
        }

        private bool GetBoolProperty(string prop)
        {
            // Reads a dependency property while ignoring errors. A null or non-boolean value
            // yields false, so a missing property reads the same as a false one.
            return (this.WithZombieCheck(() => { return this.proxy.Remote.GetDependencyPropertyValue(prop); }, ZombieCheckOptions.IgnoreErrors) as bool?) ?? false;
        }
    }
}
