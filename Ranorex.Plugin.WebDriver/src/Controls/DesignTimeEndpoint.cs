/*
 * Stands in for a WebDriver endpoint when views are shown at design time, with no live connection.
 * It reports an empty browser list, the default id, a connected status and the display name from
 * the given endpoint info. Its connect and disconnect calls complete at once.
 */
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.IO;
using Ranorex.Core.Remote;
using Ranorex.Core.Remoting.Web;
using Ranorex.Libs;
using Ranorex.Plugin.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.Plugin.Controls {
	using EndpointModel = IWebDriverEndpoint;

	/// <summary>
	/// A dummy endpoint representation for design time.
	/// </summary>
	internal sealed class DesignTimeEndpoint : NotifyPropertyChanged, EndpointModel {
		private readonly IEndpointInfo endpointInfo;

		public IEnumerable<IBrowser> Browsers { get; set; } = Enumerable.Empty<IBrowser>();

		public Guid Id { get; set; } = Guid.Empty;

		/// <summary>
		/// Both events start with an empty handler, so raising them needs no null check.
		/// </summary>
		public event EventHandler<EventArgs> Disposed = (a, b) => { };
		public event EventHandler ActiveConfigChanged = (a, b) => { };

		public DesignTimeEndpoint(IEndpointInfo endpointInfo) {
			this.endpointInfo = endpointInfo.CheckNotNull(nameof(endpointInfo));

			this.DisplayName = endpointInfo.DisplayName;
			// Status starts as the connected value from WebDriverEndpoint. DisplayName and Status
			// both have setters, so design data can change them later.
			this.Status = WebDriverEndpoint.Connected;
		}

		/// <summary>
		/// Each read returns a new empty list.
		/// </summary>
		public IEnumerable<INamedAction> Actions => new List<NamedAction>();

		public Name DisplayName { get; set; }

		public EndpointStatus Status { get; set; }

		public string DisplayText => throw new NotImplementedException();
		public bool Disconnected => throw new NotImplementedException();

		string Ranorex.Core.IRemoteEndpoint.DisplayName => throw new NotImplementedException();
		public void ActivateConfig(Opt<CIName> configName) {
			throw new NotImplementedException();
		}

		public void ActivateConfig(string config) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Returns a task that is already complete, so awaiting callers continue at once.
		/// </summary>
		public Task ConnectAsync() {
			return Task.FromResult<object>(null);
		}

		public Task DisconnectAsync() {
			return Task.FromResult<object>(null);
		}

		public void Dispose() {
			throw new NotImplementedException();
		}

		public Task MakeCurrentHostAsync() {
			throw new NotImplementedException();
		}

		public void SetIntoErrorState(Exception error) {
			throw new NotImplementedException();
		}

		public IBrowser StartBrowser(Name browser, string url, Ranorex.Core.OpenBrowserOptions options) {
			throw new NotImplementedException();
		}

		public void TryUpdate() {
			throw new NotImplementedException();
		}

		public IDevToolsSession GetDevToolsSession() {
			throw new NotImplementedException();
		}
	}
}
