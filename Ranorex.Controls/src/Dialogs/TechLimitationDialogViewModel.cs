/*
 * View model for the technology-limitation dialog. The constructor copies the limitation fields
 * into read-only strings, turning a null process name or id into an empty string, and builds the
 * commands. The whitelist command is enabled only for one specific limitation on Win32 with
 * complete process info, and it passes the process name to the whitelisting service from the
 * service locator. The design-time variant returns resource strings.
 */
using System.Windows.Input;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Libs.LightInject;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Dialogs
{
	internal class TechLimitationDialogViewModel : ViewModel, ITechLimitationDialogViewModel
	{
		public string LimitationName { get; }
		public string TechnologyName { get; }
		public string ProcessName { get; }
		public string ProcessNameID { get; }
		public string Message { get; }
		public bool ProcessInfoAvailable { get; }

		public ICommand CommandShowWizard { get; }

		public ICommand AddToWhitelistCommand { get; }

		public TechLimitationDialogViewModel(string limitationName, string technologyName, string processName,
			int? processID, string message, string wizardPageName)
		{
			this.LimitationName = limitationName;
			this.TechnologyName = technologyName;
			this.ProcessName = processName ?? string.Empty;
			// For example, 1234 becomes "1234" and null becomes "".
			this.ProcessNameID = processID != null ? processID.Value.ToString() : string.Empty;
			this.Message = message;

			// The can-execute check depends only on whether a wizard page name was given.
			this.CommandShowWizard = new DelegateCommand(() => { }, () => wizardPageName != null);
			// Both the name and the id must be non-empty, so a process without a known id disables
			// whitelisting.
			ProcessInfoAvailable = !string.IsNullOrEmpty(ProcessName) && !string.IsNullOrEmpty(ProcessNameID);
			AddToWhitelistCommand = new DelegateCommand(() => AddProcToWhitelist(),
				() => ProcessInfoAvailable
				     && LimitationName == "NoElementFoundFromPointWhitelist"
				     && TechnologyName == "Win32"); // "Win32" has to be the code name for this technology, don't use a resource.
		}

		private void AddProcToWhitelist()
		{
			// The name is wrapped in CIName before it is handed to the whitelisting service.
			CIName processName = new CIName(ProcessName);

			Ranorex.Libs.Services.Locator.GetInstance<Ranorex.Controls.Services.IWhitelistingService>()
				.AddSingleProcessToWhitelist(processName);
		}
	}

	internal sealed class TechLimitationDialogViewModelDesignTime : ViewModel, ITechLimitationDialogViewModel
	{
		public string LimitationName
		{
			get { return TechLimitDialog_Resources.NameDesignTime; }
		}

		public string TechnologyName
		{
			get { return TechLimitDialog_Resources.TechnologyDesignTime; }
		}

		public string ProcessName
		{
			get { return TechLimitDialog_Resources.ProcessDesignTime; }
		}

		public string ProcessNameID
		{
			get { return TechLimitDialog_Resources.ProcessIDDesignTime; }
		}

		public string Message
		{
			get { return TechLimitDialog_Resources.MessageDesignTime; }
		}
	}
}
