/*
 * Code-behind for the agent main page. It commits the edited agent name to its binding on Enter or
 * loss of focus, opens the actions menu under its button, and starts an exit request.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Dex.Client.Agent.Logic.ViewModels;

namespace Ranorex.Dex.Client.Agent.Views
{
	public partial class AgentMainPage : UserControl
	{
		public AgentMainPage()
		{
			InitializeComponent();
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				EndAgentNameEdit(sender);
			}
		}

		private void EndAgentNameEdit(object sender)
		{
			var textBox = sender as Control;

			if (textBox == null)
				return;

			var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
			bindingExpression.UpdateSource();
		}

		private void editBox_LostFocus(object sender, RoutedEventArgs e)
		{
			EndAgentNameEdit(sender);
		}

		private void HandleBeginEditClick(object sender, RoutedEventArgs e)
		{
		}

		private void HandleOpenMenuClick(object sender, RoutedEventArgs e)
		{
			// Anchors the popup menu to the menu button before opening it.
			actionsMenu.PlacementTarget = menuButton;
			actionsMenu.IsOpen = true;
		}

		private IAgentMainPageViewModel ViewModel
		{
			get { return (IAgentMainPageViewModel)DataContext; }
		}

		private void OnExitClicked(object sender, RoutedEventArgs e)
		{
			if (actionsMenu != null)
			{
				actionsMenu.IsOpen = false;
			}

			// Queued at Background priority so the menu close and the current click finish first;
			// Handled stops the click from routing further.
			Dispatcher.BeginInvoke(new System.Action(() => Logic.AppCommands.TryExit.Execute()), System.Windows.Threading.DispatcherPriority.Background);

			e.Handled = true;
		}
	}
}
