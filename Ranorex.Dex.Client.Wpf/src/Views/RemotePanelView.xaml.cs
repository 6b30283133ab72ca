/*
 * Code-behind for the remote panel. It attaches a minimum-content-width behavior to the main
 * scroller and opens a button's context menu aligned to that button's right edge. Its converter
 * turns off the scroller's scrollbars for agent-list and result-container content.
 */
namespace Ranorex.Dex.Client.Panel.Views
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using Ranorex.Controls.Wpf.Behaviors;
	using static Microsoft.Xaml.Behaviors.Interaction;
	using Logic.ViewModels;
	/// <summary>
	/// Interaction logic for RemotePanelView.xaml
	/// </summary>
	public partial class RemotePanelView : UserControl
	{
		private IRemotePanelViewModel ViewModel => (IRemotePanelViewModel)DataContext;

		public RemotePanelView()
		{
			InitializeComponent();
			GetBehaviors(MainScroller).Add(new ScrollViewerMaxSizeBehavior { MinContentWidth = 300 });
		}

		private void HandleOpenMenuClick(object sender, RoutedEventArgs e)
		{
			var button = (Button)sender;
			button.ContextMenu.PlacementTarget = button;
			button.ContextMenu.IsOpen = true;
			// The offset uses the menu's width after it opens. For example, a 120-wide menu on a
			// 30-wide button shifts by -90, so the right edges line up.
			button.ContextMenu.HorizontalOffset = -button.ContextMenu.ActualWidth + button.ActualWidth;
		}
	}

	public class TemplateToScrollbarVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Any other content, null included, gets Auto scrollbars.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) => value is IAgentListViewModel || value is IResultViewModelContainer ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;

		public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture) => throw new NotSupportedException();
	}
}
