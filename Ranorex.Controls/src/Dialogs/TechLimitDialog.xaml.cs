using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core;

namespace Ranorex.Controls.Dialogs
{
	/// <summary>
	/// Shows the technology limitation of an element, unless it is ignored by its name or for its process.
	/// </summary>
	internal partial class TechLimitDialog : Window
	{
		/// <summary>
		/// Processes whose limitations are ignored in this session: process id to process name.
		/// </summary>
		private static readonly Dictionary<string, string> ignoredProcesses = new Dictionary<string, string>();

		private static TechLimitDialog current;

		private readonly TechnologyLimitation limitation;

		/// <summary>
		/// The handle of the dialog while it is shown, else zero.
		/// </summary>
		public static IntPtr WindowHandle => current == null ? IntPtr.Zero : new WindowInteropHelper(current).Handle;

		/// <summary>
		/// The Windows Forms window that owns the dialog.
		/// </summary>
		public static IntPtr OwnerWindow { get; set; }

		private TechLimitDialog(TechnologyLimitation limitation)
		{
			InitializeComponent();
			this.limitation = limitation;
			DataContext = limitation.CreateViewModelFromLimitation();
			IgnoreProcessButton.IsEnabled = limitation.ProcessId.HasValue;
		}

		public static void Show(Element element, IntPtr owner)
		{
			if (element == null)
				return;

			var limitation = TechLimitationDialogService.GetLimitationFromElement(element, ignoredProcesses);
			if (limitation.HasValue)
				ShowDialog(limitation.Value, owner);
		}

		public static void Show(TechnologyLimitation limitation, IntPtr owner)
		{
			if (limitation != null && !TechLimitationDialogService.IsLimitationIgnored(limitation, ignoredProcesses))
				ShowDialog(limitation, owner);
		}

		private static void ShowDialog(TechnologyLimitation limitation, IntPtr owner)
		{
			var dialog = new TechLimitDialog(limitation).CenterDialogInOwnerWindow(owner);
			current = dialog;
			try
			{
				dialog.ShowDialog();
			}
			finally
			{
				current = null;
			}
		}

		private void IgnoreProcessButton_Click(object sender, RoutedEventArgs e)
		{
			ignoredProcesses[limitation.ProcessId.ToString()] = limitation.ProcessName;
			Close();
		}

		private void IgnoreLimitationButton_Click(object sender, RoutedEventArgs e)
		{
			var tools = Configuration.Current.Tools;
			tools.IgnoredTechnologyLimitations = tools.IgnoredTechnologyLimitations.Concat(new[] { limitation.Name }).Distinct().ToArray();
			Configuration.Current.TrySaveToUserSettings();
			Close();
		}

		private void MoreLink_Click(object sender, RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(limitation.HelpUrlAbsolute))
				System.Diagnostics.Process.Start(limitation.HelpUrlAbsolute);
		}
	}
}
