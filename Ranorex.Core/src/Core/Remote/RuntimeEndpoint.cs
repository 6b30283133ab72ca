/*
 * Pairs an endpoint's stored info with the live endpoint the plugin creates from it, and keeps the
 * two in step. Enabling or disabling rewrites the control flags through the service, then connects
 * or tears down the live endpoint as the new state requires. The live endpoint is held as an
 * optional value, so IsAlive means one exists, not that it has finished connecting. Property
 * changes on the live endpoint are re-raised as a change of Endpoint.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Logger = NLog.Logger;

namespace Ranorex.Core.Remote
{
    sealed class RuntimeEndpoint : WeakNotifyPropertyChanged, IDisposable
    {
        private readonly RemotePlugin plugin;
        private readonly IRemotePluginService remoteService;

        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public Opt<IEndpoint> Endpoint { get; private set; }

        public IEndpointInfo Info { get; private set; }

        public TechInfo Technology { get { return this.plugin.Technology; } }

        /// <summary>
        /// Creates an entry with no live endpoint; ConnectAsync or CreateFromExisting supplies one.
        /// </summary>
        public RuntimeEndpoint(RemotePlugin plugin, IEndpointInfo info, IRemotePluginService remoteService)
        {
            this.Info = info.CheckNotNull(nameof(info));
            this.plugin = plugin.CheckNotNull(nameof(plugin));
            this.remoteService = remoteService.CheckNotNull(nameof(remoteService));
        }

        /// <summary>
        /// Wraps an endpoint that already exists, so the entry is alive at once without calling
        /// plugin.Create.
        /// </summary>
        public static RuntimeEndpoint CreateFromExisting(RemotePlugin plugin, IEndpointInfo info, IEndpoint endpoint, IRemotePluginService svc)
        {
            return new RuntimeEndpoint(plugin, info, svc)
            {
                Endpoint = endpoint.ToOpt()
            };
        }

        public bool IsEnabled => !this.Info.ControlFlags.HasFlag(EndpointControlFlags.Disabled);

        public bool IsAlive => this.Endpoint.HasValue;

        /// <summary>
        /// True for an enabled entry with no live endpoint, e.g. right after construction or after
        /// a failed create; Enable uses it to decide whether to connect.
        /// </summary>
        public bool NeedsToBeConnected => !IsAlive && IsEnabled;

        bool NeedsToBeDisconnected => IsAlive && !IsEnabled;

        public Task ConnectAsync()
        {
            try
            {
                this.Endpoint = this.plugin.Create(this.Info).ToOpt();
                // Re-raises any change on the live endpoint as a change of the Endpoint property
                // so listeners on this entry refresh.
                this.Endpoint.Value.PropertyChanged += (s, e) => OnPropertyChanged(nameof(Endpoint));

                return this.Endpoint.Value.ConnectAsync();
            }
            catch(Exception ex)
            {
                // Failures in Create or in setting up the handler are logged and turned into a
                // completed task with false rather than a faulted one; errors raised later inside
                // the returned connect task are not caught here.
                logger.Error(ex, $"Error connecting '{this.Info.DisplayName}'");

                return Task.FromResult(false);
            }
        }

        public void Disable()
        {
            // Works on a mutable copy, stores it through the service, then replaces Info, so Info
            // is swapped as a whole rather than edited in place.
            var newInfo = this.Info.ToMutable();
            newInfo.ControlFlags |= EndpointControlFlags.Disabled;

            this.remoteService.Update(newInfo);
            this.Info = newInfo;

            // The flag was just set, so this check reduces to whether a live endpoint exists.
            if (this.NeedsToBeDisconnected)
            {
                DisposeEndpoint();
            }
        }

        public void Enable()
        {
            var newInfo = this.Info.ToMutable();
            newInfo.ControlFlags &= ~EndpointControlFlags.Disabled;

            this.remoteService.Update(newInfo);
            this.Info = newInfo;

            // The connect task is not awaited, so Enable returns before the connection completes.
            if (this.NeedsToBeConnected)
            {
                this.ConnectAsync();
            }
        }

        public Task DisconnectAsync()
        {
            if (this.IsAlive)
            {
                var task = this.Endpoint.Value.DisconnectAsync();
                // The reference is cleared right after the disconnect starts, so IsAlive turns
                // false before the returned task completes; the endpoint is not disposed here.
                this.Endpoint = Opt<IEndpoint>.None;

                return task;                
            }
            else
            {
                return Task.FromResult(false);
            }
        }

        public Task ReconnectAsync()
        {
            if (this.Endpoint.HasValue)
            {
                var endpoint = this.Endpoint.Value;
                // Reuses the same endpoint object, starting ConnectAsync once DisconnectAsync has
                // finished, whether or not it succeeded; Unwrap makes the returned task complete
                // with the connect.
                return endpoint.DisconnectAsync().ContinueWith(_ => endpoint.ConnectAsync()).Unwrap();
            }
            else
            {
                return Task.FromResult(false);
            }
        }

        public void Dispose()
        {
            DisposeEndpoint();
        }

        public bool IsSameEndpoint(RuntimeEndpoint other)
        {
            // Matches by Id only, so two entries with different names or ports but the same Id
            // count as the same endpoint.
            return this.Info.Id == other.Info.Id;
        }

        internal Opt<FlavorElement> CreateRootFlavorElement()
        {
            if (this.Endpoint.HasValue)
            {
                return this.plugin.CreateRootFlavorElement(this.Endpoint.Value).ToOpt();
            }
            else
            {
                return Opt<FlavorElement>.None;
            }
        }

        void DisposeEndpoint()
        {
            // Map runs only when a live endpoint exists; the disconnect is started but not awaited
            // before Dispose, and the reference is then cleared.
            Endpoint.Map(e => 
            {
                e.DisconnectAsync();
                e.Dispose();
                this.Endpoint = Opt<IEndpoint>.None;
            });
        }        
    }
}
