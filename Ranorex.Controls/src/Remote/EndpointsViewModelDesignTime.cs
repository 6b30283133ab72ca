/*
 * Supplies sample data for the designer: three plugins with their endpoint view models, keyed by
 * plugin in Infos, plus a single-endpoint view model. Every view model gets no-op callbacks for
 * add, make-current-root and delete, and all share one mock service. Endpoint infos come from
 * CreateInfo, which gives each a fresh Guid and fixed sample data. Most plugin and service members
 * throw NotImplementedException. Only the designer paths that avoid them can run: plugin names,
 * the Technology info, the service's two event sources and IsCurrentRoot, which always returns
 * false.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using static Ranorex.Controls.Remote.EndpointsViewModel;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// View model for the EndpointsView for the visual studio designer.
    /// </summary>
    class EndpointsViewModelDesignTime
    {
        /// <summary>
        /// Fills Infos with three groups of sample endpoints: one for Desktop, three for WebDriver
        /// and two for Android.
        /// </summary>
        public EndpointsViewModelDesignTime()
        {
            var desktop = new DesignTimePlugin("Desktop");
            var webdriver = new DesignTimePlugin("WebDriver");
            var android = new DesignTimePlugin("Android");

            // This entry builds RuntimeEndpoint directly; CreateEndpoint in the other groups
            // produces the same thing.
            Infos[desktop] = new[]
            {
                new EndpointVM(
                    endpoint: new RuntimeEndpoint(desktop, CreateInfo("localhost"), MockService.Instance),
                    remoteService: MockService.Instance,
                    addEndpoint: () => { },
                    makeCurrentRoot: _ => { },
                    delete: _ => { })
            };

            // The first WebDriver name is very long, giving the designer an overflowing display
            // name.
            Infos[webdriver] = new[]
            {
                new EndpointVM(
                    endpoint: CreateEndpoint(webdriver, CreateInfo("selenium ep1 asdkljasdasddasdasdasdasdasdasdasdasdasdasdasdasdashjdasdashdasdasdas"), MockService.Instance),
                    remoteService: MockService.Instance,
                    addEndpoint: () => { },
                    makeCurrentRoot: _ => { },
                    delete: _ => { }),
                new EndpointVM(
                    endpoint: CreateEndpoint(webdriver, CreateInfo("selenium ep2"), MockService.Instance),
                    remoteService: MockService.Instance,
                    addEndpoint: () => { },
                    makeCurrentRoot: _ => { },
                    delete: _ => { }),
                new EndpointVM(
                    endpoint: CreateEndpoint(webdriver, CreateInfo("selenium ep3"), MockService.Instance),
                    remoteService: MockService.Instance,
                    addEndpoint: () => { },
                    makeCurrentRoot: _ => { },
                    delete: _ => { })
            };

            Infos[android] = new[]
            {
                new EndpointVM(
                    endpoint: CreateEndpoint(android, CreateInfo("Nexus"), MockService.Instance),
                    remoteService: MockService.Instance,
                    addEndpoint: () => { },
                    makeCurrentRoot: _ => { },
                    delete: _ => { }),
                new EndpointVM(
                    endpoint: CreateEndpoint(android, CreateInfo("Nexus 5"), MockService.Instance),
                    remoteService: MockService.Instance,
                    addEndpoint: () => { },
                    makeCurrentRoot: _ => { },
                    delete: _ => { })
            };

        }

        /// <summary>
        /// Maps each sample plugin to its endpoint view models. The initializer runs before the
        /// constructor body, so the dictionary exists when the constructor fills it.
        /// </summary>
        public Dictionary<RemotePlugin, IEnumerable<EndpointVM>> Infos { get; set; } = new Dictionary<RemotePlugin, IEnumerable<EndpointVM>>();

        /// <summary>
        /// Returns the plugin as the base RemotePlugin type so code outside this class can build
        /// sample endpoints without the private nested type.
        /// </summary>
        public static RemotePlugin CreatePlugin(string techInfo)
        {
            return new DesignTimePlugin(techInfo);
        }

        /// <summary>
        /// Exposes the shared mock service singleton, so every sample endpoint talks to the same
        /// instance.
        /// </summary>
        public static IRemotePluginService CreateService()
        {
            return MockService.Instance;
        }

        /// <summary>
        /// Each call makes a new Guid, so two infos with the same display name still differ by Id.
        /// Description, Url, the three one-entry dictionaries and the tag set are fixed sample
        /// values.
        /// </summary>
        public static IEndpointInfo CreateInfo(string displayName)
        {
            var info = new MutableEndpointInfo();
            info.Id = Guid.NewGuid();
            info.Description = "";
            info.DisplayName = displayName.ToName();
            info.Url = "http://dsfjsdhkdshfsd";
            info.CoreData = new Dictionary<Readable, string> { { new Readable("A"), "A" } };
            info.MetaData = new Dictionary<Readable, string> { { new Readable("B"), "B" } };
            info.PluginData = new Dictionary<Readable, string> { { new Readable("C"), "C" } };
            info.Tags = new HashSet<Readable>(new[] { new Readable("A") });
            return info;
        }

        static RuntimeEndpoint CreateEndpoint(RemotePlugin plugin, IEndpointInfo info, IRemotePluginService remoteService) =>
            new RuntimeEndpoint(plugin, info, remoteService);


        #region Dummy/Mock Classes

        /// <summary>
        /// Mock plugin for the design time creation of the <see cref="EndpointsViewModelDesignTime"/>
        /// </summary>
        class DesignTimePlugin : RemotePlugin
        {
            /// <summary>
            /// The technology name comes from techString; the two description strings passed to the
            /// base are fixed.
            /// </summary>
            public DesignTimePlugin(string techString) : base(techString, "design time endpoint", "design time endpoint")
            {
                techInfo = new TechInfo { Name = techString.ToName() };
            }

            readonly TechInfo techInfo;

            public override TechInfo Technology => techInfo;

            /// <summary>
            /// Like the other factory overrides below, this throws, so any designer path that asks
            /// the plugin to build controls or endpoints fails.
            /// </summary>
            public override IEndpoint Create(IEndpointInfo info)
            {
                throw new NotImplementedException();
            }

            public override IAddEndpointControl CreateAddEndpointControl()
            {
                throw new NotImplementedException();
            }

            public override IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint runtimeEndpoint)
            {
                throw new NotImplementedException();
            }

            public override IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint runtimeEndpoint, Action navigateBack)
            {
                throw new NotImplementedException();
            }

            public override FlavorElement CreateRootFlavorElement(IEndpoint endpoint)
            {
                throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Mock service for the design time creation of the <see cref="EndpointsViewModelDesignTime"/>
        /// </summary>
        class MockService : IRemotePluginService
        {
            /// <summary>
            /// Property initializers run before this body, so both event sources exist when raised.
            /// No one can have subscribed yet, because the instance is not published until
            /// construction ends.
            /// </summary>
            MockService()
            {
                ActiveRootChanged.Raise(this, EventArgs.Empty);
                EndpointsChanged.Raise(this, EventArgs.Empty);
            }

            /// <summary>
            /// Only this instance exists, since the constructor is private.
            /// </summary>
            public static IRemotePluginService Instance { get; } = new MockService();

            /// <summary>
            /// Reading this, or any other member that throws below, raises NotImplementedException.
            /// </summary>
            public Opt<RuntimeEndpoint> ActiveRemote => throw new NotImplementedException();

            public bool EndpointsConfigured => throw new NotImplementedException();

            public IWeakEventSource<EventArgs> ActiveRootChanged { get; } = new WeakEventSource<EventArgs>();

            public IWeakEventSource<EventArgs> EndpointsChanged { get; } = new WeakEventSource<EventArgs>();

            public bool IsCurrentRootARemote => throw new NotImplementedException();

            public IEnumerable<TechInfo> Technologies => throw new NotImplementedException();

            public bool IsOnMobileRemote => throw new NotImplementedException();

            public bool IsOnLocalHost => throw new NotImplementedException();

            public void Add(RemotePlugin plugin, IEndpointInfo info)
            {
                throw new NotImplementedException();
            }

            public IAddEndpointControl CreateAddEndpointControl(TechInfo tech)
            {
                throw new NotImplementedException();
            }

            public IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint endpoint)
            {
                throw new NotImplementedException();
            }

            public Opt<FlavorElement> GetActiveRemoteRootFlavorElement()
            {
                throw new NotImplementedException();
            }

            public IDictionary<RemotePlugin, IEnumerable<RuntimeEndpoint>> GetAll()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// The one non-throwing query: no sample endpoint counts as the current root.
            /// </summary>
            public bool IsCurrentRoot(RuntimeEndpoint endpoint) => false;

            public void Init()
            {
                throw new NotImplementedException();
            }

            public void MakeCurrentRoot(Name endpointName)
            {
                throw new NotImplementedException();
            }

            public void MakeCurrentRoot(RuntimeEndpoint endpiont)
            {
                throw new NotImplementedException();
            }

            public void Reconnect(IEndpointInfo info)
            {
                throw new NotImplementedException();
            }

            public void Register(RemotePlugin plugin)
            {
                throw new NotImplementedException();
            }

            public void Remove(IEndpointInfo info)
            {
                throw new NotImplementedException();
            }

            public void ResetCurrentRootToLocalhost()
            {
                throw new NotImplementedException();
            }

            public void Update(IEndpointInfo info)
            {
                throw new NotImplementedException();
            }

            public void DisconnectAllEndpoints()
            {
                throw new NotImplementedException();
            }

            public IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint endpoint, Action navigateBack)
            {
                throw new NotImplementedException();
            }
        }
        #endregion
    }

    /// <summary>
    /// Single endpoint design time view model.
    /// </summary>
    class EndpointDesignTimeVM : EndpointVM
    {
        /// <summary>
        /// Static fields initialize in order; all three come from the public factories of
        /// EndpointsViewModelDesignTime.
        /// </summary>
        private static readonly RemotePlugin WebDriverPlugin = EndpointsViewModelDesignTime.CreatePlugin("WebDriver");
        private static readonly IRemotePluginService PluginService = EndpointsViewModelDesignTime.CreateService();
        private static readonly IEndpointInfo EndpointInfo = EndpointsViewModelDesignTime.CreateInfo("selenium ep1 and I am a long endpoint name");

        /// <summary>
        /// The positional arguments are the endpoint, the service and the add, make-current-root
        /// and delete callbacks, all no-ops.
        /// </summary>
        public EndpointDesignTimeVM() : base(
            new RuntimeEndpoint(WebDriverPlugin, EndpointInfo, PluginService),
            PluginService,
            () => { },
            _ => { },
            _ => { })
        {
        }
    }
}
