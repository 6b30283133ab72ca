using System.Threading.Tasks;
using System.Windows;

namespace Ranorex.Controls.Wpf.Markup
{
	public static class DelayedFocusManager
	{
		public static readonly DependencyProperty FocusedElementProperty =
			DependencyProperty.RegisterAttached("FocusedElement",
			typeof(IInputElement),
			typeof(DelayedFocusManager),
			new PropertyMetadata(OnFocusedElementChanged));

		public static IInputElement GetFocusedElement(DependencyObject obj)
		{
			return (IInputElement)obj.GetValue(FocusedElementProperty);
		}

		public static void SetFocusedElement(DependencyObject obj, IInputElement value)
		{
			obj.SetValue(FocusedElementProperty, value);
		}

		/// <summary>
		/// This is a dirty HACK necessary to correctly transfer the focus.
		/// Without this, it calls focus on the elemnt, but effectively the focus is then transferred to another element afterwards.
		/// It possibly has something to do with applying focus before the binding value has been propagated.
		/// </summary>
		private static void OnFocusedElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var toFocus = e.NewValue as IInputElement;
			if (toFocus != null)
			{
				// Focus is applied 20 ms later on the synchronization context that was current
				// here. The property must therefore be set from the UI thread. A null new value
				// does nothing.
				Task.Delay(20).ContinueWith(_ => toFocus.Focus(), TaskScheduler.FromCurrentSynchronizationContext());
			}
		}
	}
}
