/*
 * Wraps a network endpoint for the manage-agents list, exposing its display name and agent ID as
 * non-null strings plus an Added flag. Equality and hashing depend on Endpoint alone, so two view
 * models for equal endpoints compare equal.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels {
	sealed class ManageEndpointViewModel : ViewModel, IManageEndpointViewModel {
		public ManageEndpointViewModel(NetworkEndpointInfo e) {
			Endpoint = e;
			Added = false;
		}

		public string DisplayName {
			get {
				var name = this.Endpoint.DisplayName;
				return name != null ? name : "";
			}
		}

		public string AgentID {
			get {
				// Name is optional; when it has no value, or its inner value is null, the result
				// is an empty string.
				var name = this.Endpoint.Name.HasValue ? this.Endpoint.Name.Value.Value : string.Empty;
				return name != null ? name : "";
			}
		}
		public Boolean Added {
			get { return added; }
			set { SetProperty(ref added, value); }
		}

		public NetworkEndpointInfo Endpoint {
			get; set;
		}

		/// <summary>
		/// Equality accepts any IManageEndpointViewModel, not just this class. Because Endpoint is
		/// settable, reassigning it changes the hash code of an instance already stored in a hashed
		/// collection.
		/// </summary>
		public override bool Equals(object obj) {
			var other = obj as IManageEndpointViewModel;
			return other != null && other.Endpoint.Equals(Endpoint);
		}

		public override int GetHashCode() {
			return Endpoint.GetHashCode();
		}

		bool added;
	}
}
