/*
 * Backs the tray icon with commands that show, hide, toggle and exit the agent's main window. The
 * only shared state is Application.Current.MainWindow, where null means hidden. Showing creates
 * the window through the static CreateWindowFactoryMethod, which has to be set before construction
 * because the constructor requests the show command. Hiding closes the window and clears
 * MainWindow. Both actions re-raise CanExecuteChanged on both commands so bound menu items update.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ranorex.Dex.Client.Agent.Logic;
using Ranorex.Dex.Client.Agent.Views;
using Ranorex.Dex.Client.Common;

namespace Ranorex.Dex.Client.Agent.ViewModels
{
	public class NotifyIconViewModel
	{
		public NotifyIconViewModel()
		{
			// Show is allowed when no window exists or the existing one is covered or off-screen,
			// so it also brings such a window forward.
			showWindowCommand = new DelegateCommand(() =>
			{
				ShowWindow();
				showWindowCommand.RaiseCanExecuteChanged();
				hideWindowCommand.RaiseCanExecuteChanged();
			}
			, () => Application.Current.MainWindow == null || (Application.Current.MainWindow as AgentMainWindow)?.IsReallyVisible != true);

			hideWindowCommand = new DelegateCommand(() =>
			{
				Application.Current.MainWindow.Close();
				Application.Current.MainWindow = null;

				showWindowCommand.RaiseCanExecuteChanged();
				hideWindowCommand.RaiseCanExecuteChanged();
			},
			() => Application.Current.MainWindow != null);

			// Showing is preferred, so a covered window is brought forward rather than closed.
			toggleWindowVisibilityCommand = new DelegateCommand(() =>
			{
				if (showWindowCommand.CanExecute(null))
					showWindowCommand.Execute();
				else if (hideWindowCommand.CanExecute(null))
					hideWindowCommand.Execute();
			});

			exitAppCommand = new DelegateCommand(() =>
			{
				if (hideWindowCommand.CanExecute(null))
				{
					hideWindowCommand.Execute();
				}

				AppCommands.TryExit.Execute();
			});

			ShowWindowCommand.Execute(null);
		}

		internal static Func<Window> CreateWindowFactoryMethod;

		private readonly DelegateCommand showWindowCommand;
		private readonly DelegateCommand hideWindowCommand;
		private readonly DelegateCommand toggleWindowVisibilityCommand;
		private readonly DelegateCommand exitAppCommand;

		public ICommand ShowWindowCommand
		{
			get { return showWindowCommand; }
		}

		public ICommand HideWindowCommand
		{
			get { return hideWindowCommand; }
		}

		public ICommand ToggleWindowVisibilityCommand
		{
			get { return toggleWindowVisibilityCommand; }
		}

		public ICommand ExitApplicationCommand
		{
			get { return exitAppCommand; }
		}

		public void UpdateWindowState()
		{
			var window = Application.Current.MainWindow as AgentMainWindow;
			if (window == null)
				return;
			
			
			var prevState = window.IsReallyVisible;
			window.UpdateIsReallyVisible();

			// Only show's state depends on visibility; hide's depends only on MainWindow being
			// set.
			if (prevState != window.IsReallyVisible)
				showWindowCommand.RaiseCanExecuteChanged();
		}

		private void ShowWindow()
		{
			if (Application.Current.MainWindow == null)
			{
				var window = CreateWindowFactoryMethod();
				var workspace = SystemParameters.WorkArea;

				Application.Current.MainWindow = window;
				Application.Current.MainWindow.Show();

				window.Activate();
				// Places the window in the bottom-right corner of the work area; for example, a
				// right edge of 1920 and a width of 400 give Left 1520.
				window.Left = workspace.Right - window.Width;
				window.Top = workspace.Bottom - window.Height;
			}
			else
			{
				(Application.Current.MainWindow as AgentMainWindow)?.BringToForeground();
			}
		}
	}
}
