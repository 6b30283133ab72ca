/*
 * Represents one WPF element of the WPF.Core flavor by wrapping a remote object proxy and the
 * Win32 element that hosts it. For each attribute read, attribute write or action, the strategy
 * picks a handler: the role (fixed at construction from the proxy's detected role), the strategy
 * itself, or the containing Win32 element. Reads of visibility, focus and enabled state go through
 * the zombie check with errors ignored, so a vanished element reports false instead of throwing. A
 * JustDiedException from a role call marks the element dead and is rethrown as a Ranorex action or
 * attribute failure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The flavor element for WPF elements of the WPF.Core flavor.
    /// </summary>
    internal class WpfCoreFlavorElement : FlavorElement, IZombieable, IWin32FlavorElementEquivalent
    {
        /// <summary>
        /// Required and never null; it serves as the Win32 equivalent and receives the attribute
        /// and action requests that the strategy routes to the containing element.
        /// </summary>
        private readonly Win32FlavorElement containingElement;
        /// <summary>
        /// May be null; it is passed on when children are fetched so the remote side knows the
        /// apparent parent.
        /// </summary>
        private readonly WpfCoreFlavorElement apparentParent;
        private readonly WpfRemoteObject proxy;
        private readonly IWpfElementStrategy strategy;
        /// <summary>
        /// Chosen once in the constructor and never replaced, even if the remote object's role
        /// changes later.
        /// </summary>
        private readonly IWpfRole role;
        /// <summary>
        /// Set only through SetDead and never cleared here, so once an element is dead it stays
        /// dead for the zombie checks.
        /// </summary>
        private bool isDead;

        /// <summary>
        /// Raw automation objects are first wrapped in a new WpfRemoteObject, then passed to the
        /// main constructor.
        /// </summary>
        internal WpfCoreFlavorElement(WpfObjectAutomation wpfRemoteObject, Win32FlavorElement containingElement, WpfCoreFlavorElement apparentParent, IWpfElementStrategy strategy) :
            this(new WpfRemoteObject(wpfRemoteObject), containingElement, apparentParent, strategy)
        {
        }

        internal WpfCoreFlavorElement(WpfRemoteObject proxy, Win32FlavorElement containingElement, WpfCoreFlavorElement apparentParent, IWpfElementStrategy strategy) :
            base(WpfCoreConstants.FlavorName)
        {
            // Proxy, containing element and strategy must be non-null; the apparent parent alone
            // may be null.
            this.proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
            this.containingElement = containingElement ?? throw new ArgumentNullException(nameof(containingElement));
            this.strategy = strategy ?? throw new ArgumentNullException(nameof(strategy));
            this.apparentParent = apparentParent;
            // The role is mapped from the role the remote side detected, read from the proxy's
            // remote object.
            this.role = WpfRole.From(this.proxy.Remote.Role);
        }

        bool IZombieable.IsDead => this.isDead;

        public WpfRemoteObject WpfRemoteObject => this.proxy;

        /// <summary>
        /// Validity asks the remote side whether the object is alive and does not look at the dead
        /// flag.
        /// </summary>
        public override bool Valid => proxy.IsAlive;

        public override Rectangle ElementRectangle => this.strategy.GetElementRectangle(this);

        public override bool IsClientRectangle => false;

        /// <summary>
        /// With IgnoreErrors the zombie check returns default(bool?), which is null on an error or
        /// for a dead element, so the fallback makes Visible false.
        /// </summary>
        public override bool Visible =>
            (bool?)this.WithZombieCheck(() => this.proxy.Remote.IsVisible(), ZombieCheckOptions.IgnoreErrors) ?? false;

        /// <summary>
        /// Either dependency property being true counts as focus; failed reads count as false.
        /// </summary>
        public override bool HasFocus => this.GetBoolProperty("IsFocused") || this.GetBoolProperty("HasEffectiveKeyboardFocus");

        public override bool Enabled => this.GetBoolProperty("IsEnabled");

        public override EnsureVisibleBehaviorType EnsureVisibleBehavior => this.role.EnsureVisibleBehaviorType;

        public Win32FlavorElement Win32FlavorElement => this.containingElement;

        internal Win32FlavorElement ContainingElement => this.containingElement;

        internal WpfCoreFlavorElement ApparentParent => this.apparentParent;

        internal IWpfElementStrategy Strategy => this.strategy;

        protected internal override bool DontCache
        {
            get
            {
                // A null answer from the strategy defers to the base behavior; otherwise the
                // answer is inverted, so true (cache it) yields DontCache false.
                bool? cache = this.strategy.CacheElementForRelativePathRoot(this);
                return cache.HasValue ? !cache.Value : base.DontCache;
            }
        }

        protected internal override int MinPathAttributes => this.strategy.MinimumPathAttributeCount;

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
            // Capabilities are the strategy's names plus the general WPF capability; elements
            // whose type name starts with the DepoGroup prefix also get the group capability.
            var names = this.strategy.CapabilityNames.Concat(new[] { WpfCapabilities.wpfCapability.Name });
            if (this.proxy.TypeName != null && this.proxy.TypeName.StartsWith("Ranorex.Plugin.Wpf.DepoGroup"))
                names = names.Concat(new[] { WpfCapabilities.wpfGroupCapability.Name });
            capabilities = names.ToArray();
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
            proxy.AddDynamicAttributesAndActions(attributes, actions);

            // Drops every attribute whose display name starts with any configured ignore prefix;
            // an empty prefix list keeps all attributes.
            attributes = attributes.Where(a =>
                WpfCoreConfiguration.IgnoreAttributesByPrefix.All(x => !a.DisplayName.StartsWith(x)))
                .ToList();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // Group attribute names are translated before routing, so the handler decision uses
            // the translated name.
            name = AdjustNameForGroupAttributes(name);
            WpfRequestHandler handlerType = this.strategy.GetAttributeHandler(name);
            switch (handlerType)
            {
                case WpfRequestHandler.Role:
                    return this.role.GetAttributeValue(this, name);
                case WpfRequestHandler.Strategy:
                    // The strategy's success flag is not checked; the out value is returned as it
                    // is.
                    this.strategy.TryGetAttributeValue(this, name, out var result);
                    return result;
                case WpfRequestHandler.ContainingElement:
                    return this.containingElement.GetAttributeValue(element, name);
                default:
                    throw new InvalidOperationException("Unknown WpfAttributeHandler: " + handlerType);
            }
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            try
            {
                // Actions are routed only to the role or to the containing element; any other
                // handler kind throws.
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
            catch (JustDiedException)
            {
                ((IZombieable)this).SetDead();
                // The element is marked dead before the wrapper exception is thrown, so later
                // reads skip the remote call; the catch also covers actions invoked on the
                // containing element.
                throw new ActionFailedException("Element is invalid.", name, element);
            }
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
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
                        throw new SetAttributeFailedException("Element is invalid.", name, element);
                    }
                    break;
                case WpfRequestHandler.Strategy:
                    // Attributes served by the strategy are read-only.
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
            // The hosting Win32 element is made visible before WPF is asked to bring this element
            // into view; true is returned without looking at either result.
            this.containingElement.EnsureVisible();
            this.proxy.BringIntoView();
            return true;
        }

        public override bool CanReplace(FlavorElement elem)
        {
            return this.strategy.CanReplace(this, elem);
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The runtime token is the value of the remote handle.
            return new object[] { this.proxy.Remote.Handle.Value };
        }

        private static string AdjustNameForGroupAttributes(string name)
        {
            // Compares against "Ranorex" plus the DepoGroup id constant, lowercased, and returns
            // the lowercased attribute name constant; the comparison is exact, so only lowercase
            // input matches.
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
            // An error, a dead element or a non-bool value all yield false.
            return (this.WithZombieCheck(() => this.proxy.Remote.GetDependencyPropertyValue(prop), ZombieCheckOptions.IgnoreErrors) as bool?) ?? false;
        }
    }
}
