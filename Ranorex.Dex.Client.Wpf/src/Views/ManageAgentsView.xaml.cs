/*
 * Code-behind for the agent management control. Setting a view model as DataContext starts its
 * async initialization. Two link handlers open web pages, and a double-click on an endpoint row
 * adds or removes that endpoint through the view model's commands.
 */
namespace Ranorex.Dex.Client.Panel.Views
{

	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Ranorex.Common.Types;
	using Ranorex.Dex.Common.Util;
	using Logic.ViewModels;

	/// <summary>
	/// Interaction logic for ManageAgentsView.xaml
	/// </summary>
	public partial class ManageAgentsView : UserControl
	{
		private IManageAgentsViewModel ViewModel => DataContext as IManageAgentsViewModel;
		public ManageAgentsView()
		{
			InitializeComponent();
			// A DataContext that is not an IManageAgentsViewModel is skipped through the
			// null-conditional, and the returned task is not awaited.
			this.DataContextChanged += (s, e) => ViewModel?.InitAsync();
		}

		private void ScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
		}

		private void TextBlock_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

		private void root_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private void OnDownloadAgent(object sender, RoutedEventArgs e) => BaseServices.WebIO.OpenWebsite(CommonUrls.LinkRanorexDownloadArchive);

		private void OnTroubleshooting(object sender, RoutedEventArgs e) => BaseServices.WebIO.OpenWebsite(CommonUrls.LinkRanorexRemoteTroubleshooting);

		private void DoubleClickAddAction(object sender, MouseButtonEventArgs e) => WhenDoubleClickOnEndpointContext(sender, e, ep =>
								  {
									  // A double-click on a row that is already added does nothing
									  // here.
									  if (!ep.Added)
									  {
										  ViewModel.CommandAdd.Execute(ep);
									  }
								  }
							  );

		private void DoubleClickRemoveAction(object sender, MouseButtonEventArgs e) => WhenDoubleClickOnEndpointContext(sender, e, ep =>
								  {
									  if (ep.Added)
									  {
										  ViewModel.CommandRemove.Execute(ep);
									  }
								  }
							  );

		/// <summary>
		/// The action runs only for a left-button double-click whose sender carries an endpoint
		/// view model.
		/// </summary>
		private void WhenDoubleClickOnEndpointContext(object s, MouseButtonEventArgs e, Action<IManageEndpointViewModel> a)
		{
			if (IsDoubleClick(e))
			{
				DataContextAsEndpoint(s).Map(ep => a(ep));
			}
		}

		private static bool IsDoubleClick(MouseButtonEventArgs e) => e.ChangedButton == MouseButton.Left && e.ClickCount == 2;

		/// <summary>
		/// A sender that is not a Grid, or a Grid whose DataContext is of another type, gives an
		/// empty Opt, so Map skips the action.
		/// </summary>
		private static Opt<IManageEndpointViewModel> DataContextAsEndpoint(object o) => Opt.From((o as Grid)?.DataContext as IManageEndpointViewModel);
	}
}
