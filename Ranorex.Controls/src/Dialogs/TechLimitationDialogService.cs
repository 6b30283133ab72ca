/*
 * Decides whether a technology limitation found at an element should be reported, and prepares its
 * dialog. GetLimitationFromElement takes the first non-ignored limitation from
 * TechnologyLimitation and filters it again through IsLimitationIgnored, returning None if either
 * step drops it. The extension methods build the dialog's view model from the limitation and
 * attach the dialog to an owner window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;

namespace Ranorex.Controls.Dialogs
{
	using Form = System.Windows.Forms.Form;
	internal static class TechLimitationDialogService
	{
		public static Opt<TechnologyLimitation> GetLimitationFromElement(
			Element element,
			Dictionary<string, string> ignoredProcessDict)
		{
			TechnologyLimitation limitation = TechnologyLimitation.GetFirstNonIgnoredLimitation(element);

			if (limitation == null)
				return Opt<TechnologyLimitation>.None;

			if (IsLimitationIgnored(limitation, ignoredProcessDict))
				return Opt<TechnologyLimitation>.None;

			return limitation.ToOpt();
		}

		public static bool IsLimitationIgnored(TechnologyLimitation limitation,
			Dictionary<string, string> ignoredProcessDict)
		{
			// Per-process ignore: the dictionary maps a process id string to a name, and both must
			// match. For example, an entry "1234" → "app" ignores a limitation from process 1234
			// named "app", but not one from 1234 named "other"; a null dictionary or a missing id
			// skips this check.
			if (ignoredProcessDict is not null && limitation.ProcessId.HasValue &&
			    ignoredProcessDict.TryGetValue(limitation.ProcessId.ToString(), out string processName) &&
			    processName == limitation.ProcessName)
				return true;

			// Global ignore by limitation name, taken from the tools configuration.
			if (Configuration.Current.Tools.IgnoredTechnologyLimitations.Contains(limitation.Name))
				return true;

			return false;
		}

		public static TechLimitationDialogViewModel CreateViewModelFromLimitation(this TechnologyLimitation limitation)
		{
			return new TechLimitationDialogViewModel(limitation.Name, limitation.Technology, limitation.ProcessName,
				limitation.ProcessId, limitation.Message, limitation.WizardPageName);
		}

		public static TechLimitDialog CenterDialogInOwnerWindow(this TechLimitDialog dialog, nint ownerHandle)
		{
			// Looks up the Windows Forms control for the native handle so it can be used as the
			// owner.
			System.Windows.Forms.Control ownerControl = Ranorex.Controls.Utils.WindowHandleHelpers.GetRootControlFromHandle(ownerHandle);

			// With no Windows Forms owner, the WPF main window becomes the owner; otherwise the
			// native handle is set as owner and also stored in the static
			// TechLimitDialog.OwnerWindow.
			if (ownerControl == null)
			{
				dialog.Owner = System.Windows.Application.Current.MainWindow;
			}
			else
			{
				new System.Windows.Interop.WindowInteropHelper(dialog).Owner = ownerControl.Handle;
				TechLimitDialog.OwnerWindow = ownerControl.Handle;
			}

			// If the window is maximized, setting the window location on a secondary screen
			// (e.g. in a multi monitor setup) doesn't work. However, the window location will be
			// preserved, so setting the owner to centered screen will result in the expected window location.
			if (ownerControl is Form form && form.WindowState == FormWindowState.Normal)
				dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			return dialog;
		}
	}
}
