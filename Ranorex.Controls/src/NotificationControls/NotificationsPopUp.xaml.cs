/*
 * Shows one notification's HTML pop-up in an embedded browser, placed above a target control and
 * owned by the application's main window. ShowPopUp builds a fresh window only while no pop-up is
 * visible, positions it and loads the notification's HTML into the browser. The static instance
 * field is shared state: the static browser handlers read the notification through it, so they act
 * on the most recently created window. Navigation to other http or https addresses is handed to
 * the default external browser, and navigation to other link types is cancelled. Dismiss fades the
 * window out, and Disable first switches the matching notification definition off through the
 * notifications service.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Ranorex.Core.NotificationService;
using Ranorex.Libs.LightInject;
using Ranorex.Libs;
using NLog;
using Application = System.Windows.Application;
using Point = System.Windows.Point;

namespace Ranorex.Controls.NotificationControls
{
	using KeyEventArgs = System.Windows.Input.KeyEventArgs;
	using Services = Ranorex.Libs.Services;

	/// <summary>A pop up window for use in the notifications control</summary>
	public partial class NotificationsPopUp : Window
	{
		/// <summary>
		/// Horizontal shift in device-independent units, added so the pop-up's right edge sits this
		/// far past the target control's right edge.
		/// </summary>
		private const double offset = 25;
		/// <summary>
		/// Set both by the constructor and by ShowPopUp, and read by the static event handlers, so
		/// it must point at the live window before any browser event fires.
		/// </summary>
		private static NotificationsPopUp instance;
		private readonly Ranorex.Contracts.Core.NotificationService.Notification Noti;

		internal NotificationsPopUp(Ranorex.Contracts.Core.NotificationService.Notification noti)
		{
			InitializeComponent();
			Noti = noti;
			ControlsUtil.HideScriptErrors(popupBrowser);
			popupBrowser.Navigating += OpenLinksInExternalDefaultBrowser;
			popupBrowser.PreviewKeyDown += OnF5ResetContent;
			Owner = Application.Current.MainWindow;  // Owner window should be MainWindow
			// Assigned here as well as in ShowPopUp because the handlers wired above depend on
			// instance.
			instance = this;
		}

		internal static void ShowPopUp(Ranorex.Contracts.Core.NotificationService.Notification noti, UIElement targetContr)
		{
			// A visible pop-up blocks new ones, so the incoming notification is dropped. A hidden,
			// faded-out window does not block and is replaced.
			if (instance?.Visibility == Visibility.Visible)
				return;
			
			try
			{
				instance = new NotificationsPopUp(noti);
				instance.SetPopupPosition(targetContr);
				instance.Visibility = Visibility.Visible;
				instance.popupBrowser.NavigateToString(noti.Popup);
			}
			catch (Exception ex)
			{
				logger.Warn("Could not create NotificationPopup. " + ex?.ToString());
				// Clearing instance after a failure means the visibility check above cannot block
				// the next attempt.
				instance = null;
			}
		}

		private static void OpenLinksInExternalDefaultBrowser(Object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
		{
			// Navigation passes through untouched when there is no Uri or when its text equals the
			// pop-up's own HTML, so the initial content can load.
			if(e.Uri?.ToString() is {} uri && uri != instance.Noti.Popup)
			{
				if (!IsWebLink(e.Uri))
				{
					// Anything that is not absolute http or https is blocked outright.
					e.Cancel = true;
					return;
				}
				try
				{
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = e.Uri.AbsoluteUri, UseShellExecute = true });
					// Cancel is set only after the process starts. If Process.Start throws, the
					// exception is swallowed and the navigation is left uncancelled.
					e.Cancel = true;
				}
				catch (Exception)
				{
				}
			}
		}

		private static bool IsWebLink(Uri uri)
		{
			return uri.IsAbsoluteUri
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		private static void OnF5ResetContent(Object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F5)
			{
				// F5 reloads the notification's original HTML, and marking the key handled keeps
				// the browser from doing its own refresh.
				instance.popupBrowser.NavigateToString(instance.Noti.Popup);
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Converts the target's top-left corner to screen pixels, then divides by the DPI scale to
		/// get WPF units, for example 1500 px at 150% gives 1000. If TryTransform fails, the corner
		/// stays at (0,0).
		/// </summary>
		private void SetPopupPosition(UIElement targetControl)
		{
			PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
			Visual target = source.CompositionTarget.RootVisual;
			
			GeneralTransform targetTransform = targetControl.TransformToAncestor(target);
			Point targetPosition = new Point(0, 0);
			if (targetTransform.TryTransform(new Point(0, 0), out Point transformed))
			{
				targetPosition = target.PointToScreen(transformed);
			}
			
			Matrix m = source.CompositionTarget.TransformToDevice;
			double DpiXUnit = m.M11;
			double DpiYUnit = m.M22;

			// Example: x = 1000 units, target width 40, pop-up width 300 gives Left = 1000 + 40 −
			// 300 + 25 = 765. Top puts the pop-up's bottom edge on the target's top edge, so y =
			// 600 with height 200 gives Top = 400.
			instance.Left = targetPosition.X / DpiXUnit + targetControl.RenderSize.Width - instance.Width + offset;
			instance.Top = targetPosition.Y / DpiYUnit - instance.Height;
		}

		private void Dismiss_Click(Object sender, RoutedEventArgs e)
		{
			FadeoutPopUp();
		}

		private void Disabled_Click(Object sender, RoutedEventArgs e)
		{
			/* Find and disable current notification */
			var nsv = Services.Locator.GetInstance<INotificationsService>();
			// Flattens the definitions of every group into one sequence.
			var def = from g in nsv.Groups
				let notifications = nsv.GetDefinitions(g)
				from d in notifications
				select d;
			// Single throws unless exactly one definition's Id equals this notification's TokenId.
			// If it throws, the pop-up does not fade out.
			nsv.Enable(def.Single(d => Ranorex.Core.NotificationService.NotificationService.AccessInternalInterface(d).Id == Noti.TokenId), false);
			FadeoutPopUp();
		}

		private void FadeoutPopUp()
		{
			var anim = new DoubleAnimation{ From = 1, To = 0, Duration = TimeSpan.FromSeconds(0.3)};
			// The window is hidden, not closed. A hidden window no longer blocks ShowPopUp, which
			// then creates a new one.
			anim.Completed += (s, _) => Visibility = Visibility.Hidden;
			this.BeginAnimation(UIElement.OpacityProperty, anim);
		}
		
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
	}
}
