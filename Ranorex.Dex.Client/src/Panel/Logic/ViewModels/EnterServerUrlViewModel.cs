/*
 * Every edit of ServerUrl turns the text into an API address, cancels the running probe and starts
 * a new one; only the latest probe may write its result to ServerProbeStatus and ValidManualInfo.
 * Status and result are reset before probing, so a stale endpoint is not kept while a new address
 * is checked. Text that yields no address leaves both empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    /// <summary>
    /// Text entry for an agent address. Each change is probed; ValidManualInfo holds the endpoint
    /// once the address answers. A host without port and path gets the API port and "api/".
    /// </summary>
    public sealed class EnterServerUrlViewModel : ViewModel
    {
        private readonly Func<Uri, CancellationToken, Task<Opt<NetworkEndpointInfo>>> probe;
        private readonly Port apiPort;
        private CancellationTokenSource probing;
        private string serverUrl = string.Empty;
        private string serverProbeStatus = string.Empty;
        private Opt<NetworkEndpointInfo> validManualInfo = Opt<NetworkEndpointInfo>.None;

        public EnterServerUrlViewModel(Func<Uri, CancellationToken, Task<Opt<NetworkEndpointInfo>>> probe, Port apiPort)
        {
            this.probe = probe;
            this.apiPort = apiPort;
        }

        public string ServerUrl
        {
            get { return serverUrl; }
            set
            {
                SetProperty(ref serverUrl, value);
                // The probe starts on every set, whatever SetProperty decided about the change.
                ProbeAsync(value);
            }
        }

        public string ServerProbeStatus
        {
            get { return serverProbeStatus; }
            private set { SetProperty(ref serverProbeStatus, value); }
        }

        public Opt<NetworkEndpointInfo> ValidManualInfo
        {
            get { return validManualInfo; }
            private set { SetProperty(ref validManualInfo, value); }
        }

        public void Clear()
        {
            // An empty text cancels any running probe and resets status and result to empty.
            ServerUrl = string.Empty;
        }

        private async void ProbeAsync(string text)
        {
            probing?.Cancel();
            var uri = ToApiUri(text);
            ServerProbeStatus = uri == null ? string.Empty : Localization.Panel.InfoConnectingTo;
            ValidManualInfo = Opt<NetworkEndpointInfo>.None;
            if (uri == null)
            {
                return;
            }

            // The local cts lets this call tell later whether a newer edit replaced it.
            var cts = probing = new CancellationTokenSource();
            Opt<NetworkEndpointInfo> info;
            try
            {
                info = await probe(uri, cts.Token);
            }
            catch (Exception)
            {
                // Any failure, a cancellation exception included, counts as no agent at this
                // point.
                info = Opt<NetworkEndpointInfo>.None;
            }

            // A newer edit or Clear cancelled this probe; its result is dropped so it cannot
            // overwrite the newer state.
            if (cts.IsCancellationRequested)
            {
                return;
            }

            // The failure message shows the text as typed, not the built address.
            ServerProbeStatus = info.HasValue ? Localization.Panel.StatusTextValidAgent : string.Format(Localization.Panel.StatusTextNoValidAgent1A, text);
            ValidManualInfo = info;
        }

        private Uri ToApiUri(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            var address = text.Trim();
            if (!address.Contains("://"))
            {
                address = "http://" + address;
            }

            if (!Uri.TryCreate(address, UriKind.Absolute, out var uri))
            {
                return null;
            }

            var builder = new UriBuilder(uri);
            // IsDefaultPort is also true for an explicitly written default port, so host:80 is
            // moved to the API port as well.
            if (uri.IsDefaultPort)
            {
                builder.Port = apiPort.Value;
            }

            if (builder.Path == "/")
            {
                // Example: the text agent1 gains the http scheme, the API port and the path api/,
                // while agent1:8080/x keeps its port and path.
                builder.Path = "api/";
            }

            return builder.Uri;
        }
    }
}
