/*
 * Hosts the agent's main window and manages its native-level state: the topmost flag, a disabled
 * minimize button, a "really visible" flag and a reaction to remote session disconnects. Native
 * setup happens in OnSourceInitialized, once a window handle exists, and is undone in OnClosing
 * and OnClosed. When the remote session drops and the config asks for it, the window runs tscon to
 * move the session to the console.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Agent.Logic;
using Ranorex.Dex.Client.Agent.Logic.ViewModels;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Common.Util;
using Point = System.Windows.Point;

namespace Ranorex.Dex.Client.Agent.Views
{
	partial class AgentMainWindow : Window
	{
		public AgentMainWindow(
			IAgentMainWindowViewModel viewModel,
			IAgentConfig config)
		{
			InitializeComponent();
			DataContext = viewModel.CheckNotNull("viewModel");
			this.config = config.CheckNotNull("config");
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			// Done here rather than in the constructor because the helper and the session hook
			// need the handle; the global StayOnTop command is also rebound to this window.
			windowStyle = new WindowStyleHelper(this);
			windowStyle.DisableMinimizeButton();
			windowStyle.SetTopmost(config.StayOnTop);
			windowsInterop.RemoteSessionDisconnected += WindowsRemoteSessionDisconnected;
			windowsInterop.AddHookToSessionChange(windowStyle.WindowHandle);
			AppCommands.StayOnTop = new DelegateCommand<bool>(value => windowStyle.SetTopmost(value));
		}
		private readonly IAgentConfig config;
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		private WindowStyleHelper windowStyle;

		private IWindowsInterop windowsInterop = BaseServices.WindowsInterop;

		public void UpdateIsReallyVisible()
		{
			// True only when the window is in the foreground and overlaps some part of the virtual
			// screen.
			IsReallyVisible = windowStyle.IsWindowInForeground() && (!IsOutOfDesktopBounds());
		}

		public bool IsReallyVisible
		{
			get { return (bool)GetValue(IsReallyVisibleProperty); }
			set { SetValue(IsReallyVisibleProperty, value); }
		}

		public static DependencyProperty IsReallyVisibleProperty = DependencyProperty.Register(
			"IsReallyVisible",
			typeof(bool),
			typeof(AgentMainWindow),
			new PropertyMetadata(false));


		public void BringToForeground()
		{
			windowStyle.SetForegroundWindow();
		}

		// Event handlers
		private void CloseCommandHandler(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
		}

		private void HandleWindowMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
				DragMove();
		}

		private bool IsOutOfDesktopBounds()
		{
			var virtualScreen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
			var windowRect = new Rect(this.Left, this.Top, this.Width, this.Height);

			// The virtual screen spans all monitors, so the window counts as out of bounds only
			// when no part of it touches any of them.
			return (!virtualScreen.IntersectsWith(windowRect));
		}

		private void WindowsRemoteSessionDisconnected(object sender, EventArgs e)
		{
			if (!config.KeepSessionConnected) return;

			// On NT 6 and later, the command gets the current user's session id from query user
			// and passes it to tscon; older systems use session 0.
			var argument = IsVistaOrHigher() ? @"/c for /f ""skip=1 tokens=2 usebackq"" %s in (`query user %username%`) do (tscon %s /dest:console)" : @"/c tscon 0 /dest:console";
			var startInfo = new ProcessStartInfo("cmd", argument)
			{
				RedirectStandardOutput = true,
				UseShellExecute = false,
				CreateNoWindow = true,
			};

			var process = new Process
			{
				StartInfo = startInfo
			};

			process.Start();
			// Blocks until cmd closes its output, which is flattened to one line and logged at
			// debug level.
			var output = process.StandardOutput.ReadToEnd().Replace(Environment.NewLine, string.Empty);
			logger.Debug(output);

		}

		private static bool IsVistaOrHigher()
		{
			var os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
		}
		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// windowStyle is set only after source initialization, so a window closed before then
			// has no hook to remove.
			if (this.windowStyle != null)
			{
				this.windowsInterop.RemoveHookToSessionChange(this.windowStyle.WindowHandle);
			}
			AppCommands.OnMinimizeToTray.Execute();
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			this.windowsInterop.RemoteSessionDisconnected -= WindowsRemoteSessionDisconnected;
			base.OnClosed(e);
		}
	}
}
