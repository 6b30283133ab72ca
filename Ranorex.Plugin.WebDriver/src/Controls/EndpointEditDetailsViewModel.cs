/*
 * Edits an endpoint's display name and URL. Both start from the endpoint's info and are validated
 * on change. Save is enabled only after an edit and while no validation error is present; it
 * writes both values back to the info and navigates back. Cancel navigates back without writing.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using System;
using System.Windows.Threading;

namespace Ranorex.Plugin.Controls {
	internal class EndpointEditDetailsViewModel : ViewModel {
		private readonly IRemotePluginService remoteService = RemotePluginService.Instance;
		private readonly IEndpointInfo endpointInfo;
		private readonly Action navigateBack;
		private readonly CIName originalName;

		private bool hasChanges = false;

		public DelegateCommand CommandSave { get; }
		public DelegateCommand CommandCancel { get; }

		public EndpointEditDetailsViewModel(RuntimeEndpoint endpoint, Action navigateBack) {
			endpoint.CheckNotNull(nameof(endpoint));
			this.navigateBack = navigateBack.CheckNotNull(nameof(navigateBack));

			// hasChanges starts false and HasValidationErrors is read when the command is queried,
			// so the command stays disabled until a property changes.
			this.CommandSave = new DelegateCommand(() => Save(), () => hasChanges && !HasValidationErrors);
			this.CommandCancel = new DelegateCommand(navigateBack);

			PropertyChanged += (s, e) => {
				// Any property change, not only the two inputs, marks the form as changed.
				hasChanges = true;

				if(e.PropertyName == nameof(NewName) || e.PropertyName == nameof(NewUrl)) {
					// We have to run this after validation took place
					Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => CommandSave.RaiseCanExecuteChanged()));
				}
			};

			CommandSave.RaiseCanExecuteChanged();

			this.endpointInfo = endpoint.Info;
			// The fields are set directly instead of through the properties, so no change
			// notification fires and hasChanges stays false.
			newName = endpointInfo.DisplayName.ToString();
			// Kept so that keeping the original name, compared as a CIName, is not reported as a
			// duplicate of this endpoint.
			originalName = newName.ToCIName();
			newUrl = endpointInfo.Url;

			AddValidation(nameof(NewName), ValidateName);
			AddValidation(nameof(NewUrl), ValidateUrl);
		}

		string newName;
		public string NewName {
			get { return newName; }
			set { SetProperty(ref newName, value); }
		}

		string newUrl;
		public string NewUrl {
			get { return newUrl; }
			set { SetProperty(ref newUrl, value); }
		}

		private string validationError;
		public string ValidationError {
			get { return validationError; }
			set { SetProperty(ref validationError, value); }
		}

		private void Save() {
			endpointInfo.UpdateEndpointNameAndAddress(newName, newUrl);
			navigateBack();
		}

		private string ValidateName() {
			try {
				IEnumerable<RuntimeEndpoint> existingEndpoints = remoteService.GetAll()
					.SelectMany(p => p.Value);

				// Searches the endpoints of every plugin. A match counts only when the new name
				// also differs from this endpoint's original name.
				if(existingEndpoints.Any(e => new CIName(e.Info.DisplayName.Value) == new CIName(this.NewName)) 
					&& this.originalName != new CIName(this.NewName))
					return Localization.ValidationEndpointNameAlreadyExists;

				// Built only to test the name. An ArgumentException from it gives the not-readable
				// message, and any other exception returns its own text.
				new Name(this.NewName);
				return null;
			} catch(ArgumentException) {
				return Localization.ValidationEndpointNameNotReadable;
			} catch(Exception ex) {
				return ex.Message;
			}
		}

		private string ValidateUrl() {
			try {
				// The URL gets the same readability test through Name, not a URL parse.
				new Name(this.NewUrl);
				return null;
			} catch(ArgumentException) {
				return Localization.ValidationEndpointUrlNotReadable;
			} catch(Exception ex) {
				return ex.Message;
			}
		}
	}
}
