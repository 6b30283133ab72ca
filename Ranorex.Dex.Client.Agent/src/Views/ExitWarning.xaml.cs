/*
 * Warning panel offering to exit the application or cancel. Cancel calls the callback given at
 * construction, which must not be null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Agent.Logic;

namespace Ranorex.Dex.Client.Agent.Views
{
	public partial class ExitWarning : UserControl
	{
		private readonly Action onCancel;

		public ExitWarning(Action onCancel)
		{
			this.onCancel = onCancel.CheckNotNull("onCancel");
			InitializeComponent();
		}

		private void OnExit(object sender, System.Windows.RoutedEventArgs e)
		{
			// Deferred at Background priority so the click finishes first; Handled stops further
			// routing.
			Dispatcher.BeginInvoke(new Action(() => AppCommands.ExitApplication.Execute()), DispatcherPriority.Background);
			e.Handled = true;
		}

		private void OnCancel(object sender, System.Windows.RoutedEventArgs e)
		{
			onCancel();
		}
	}
}
