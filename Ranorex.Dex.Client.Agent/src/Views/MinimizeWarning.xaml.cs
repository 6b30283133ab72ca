/*
 * Warning panel whose "don't show" checkbox writes the inverse of its state into the config.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Agent.Logic;

namespace Ranorex.Dex.Client.Agent.Views
{
	public partial class MinimizeWarning : UserControl
	{
		private readonly IAgentConfig config;

		public MinimizeWarning(IAgentConfig config)
		{
			this.config = config.CheckNotNull("config");
			InitializeComponent();
		}

		private void HandleCheckboxCheckedChanged(object sender, RoutedEventArgs e)
		{
			// Checking the box sets ShowMinimizeDialog to false, and unchecking it sets it back to
			// true.
			config.ShowMinimizeDialog = !dontShow.IsChecked.Value;
		}
	}
}
