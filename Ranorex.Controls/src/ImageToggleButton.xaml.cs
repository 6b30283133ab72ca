/*
 * Code-behind for a user control that exposes images, texts, a checked flag and a command as
 * dependency properties, so markup, styles and bindings can set them. Each CLR property is a thin
 * wrapper over GetValue and SetValue on its registered field. The control's layout comes from the
 * markup loaded by InitializeComponent. Three image properties cover the enabled-unchecked,
 * disabled-unchecked and enabled-checked looks, and two text properties cover the checked and
 * unchecked states.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ranorex.Controls
{
	public partial class ImageToggleButton : UserControl
	{
		/// <summary>
		/// Each image property is typed ImageSource and has no default value given, so it starts as
		/// null.
		/// </summary>
		public static readonly DependencyProperty EnabledUncheckedProperty =
			DependencyProperty.Register(nameof(EnabledUnchecked), typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata(onEnabledUncheckedChangedCallback));

		public static readonly DependencyProperty DisabledUncheckedProperty =
			DependencyProperty.Register(nameof(DisabledUnchecked), typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata(onDisabledUncheckedChangedCallback));

		public static readonly DependencyProperty EnabledCheckedProperty =
			DependencyProperty.Register(nameof(EnabledChecked), typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata(onEnabledCheckedChangedCallback));

		/// <summary>
		/// No default value is given in the metadata, so the property starts as false, the default
		/// for bool.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(ImageToggleButton), new PropertyMetadata(onCheckedChangedCallback));

		/// <summary>
		/// Holds an ICommand supplied from outside, with a default of null.
		/// </summary>
		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(ImageToggleButton));

		/// <summary>
		/// Typed object, so any argument can be given to the command.
		/// </summary>
		public static readonly DependencyProperty CommandParameterProperty =
			DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(ImageToggleButton));

		public static readonly DependencyProperty TextCheckedProperty =
			DependencyProperty.Register(nameof(TextChecked), typeof(string), typeof(ImageToggleButton));

		/// <summary>
		/// The empty PropertyMetadata leaves the default at null, the same as TextChecked, which
		/// has no metadata.
		/// </summary>
		public static readonly DependencyProperty TextUncheckedProperty =
			DependencyProperty.Register(nameof(TextUnchecked), typeof(string), typeof(ImageToggleButton), new PropertyMetadata());

		public ImageToggleButton()
		{
			// Must run first so that the elements declared in markup exist before they are used.
			InitializeComponent();
		}

		public ImageSource EnabledUnchecked
		{
			get { return (ImageSource)GetValue(EnabledUncheckedProperty); }
			set { SetValue(EnabledUncheckedProperty, value); }
		}

		private static void onEnabledUncheckedChangedCallback(DependencyObject dobj, DependencyPropertyChangedEventArgs args)
		{
		}

		public ImageSource DisabledUnchecked
		{
			get { return (ImageSource)GetValue(DisabledUncheckedProperty); }
			set { SetValue(DisabledUncheckedProperty, value); }
		}

		private static void onDisabledUncheckedChangedCallback(DependencyObject dobj, DependencyPropertyChangedEventArgs args)
		{
		}

		public ImageSource EnabledChecked
		{
			get { return (ImageSource)GetValue(EnabledCheckedProperty); }
			set { SetValue(EnabledCheckedProperty, value); }
		}

		private static void onEnabledCheckedChangedCallback(DependencyObject dobj, DependencyPropertyChangedEventArgs args)
		{
		}

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set
			{
				// Skips SetValue when the value is unchanged. Bindings and styles set the value
				// through the dependency property system and never pass through this check.
				if(value != IsChecked)
				{
					SetValue(IsCheckedProperty, value);
				}
			}
		}

		private static void onCheckedChangedCallback(DependencyObject dobj, DependencyPropertyChangedEventArgs args)
		{
		}

		public ICommand Command
		{
			get
			{
				return (ICommand)GetValue(CommandProperty);
			}
			set
			{
				SetValue(CommandProperty, value);
			}
		}

		public object CommandParameter
		{
			get
			{
				return GetValue(CommandParameterProperty);
			}
			set
			{
				SetValue(CommandParameterProperty, value);
			}
		}

		public string TextChecked
		{
			get
			{
				return (string)GetValue(TextCheckedProperty);
			}
			set
			{
				SetValue(TextCheckedProperty, value);
			}
		}

		public string TextUnchecked
		{
			get
			{
				return (string)GetValue(TextUncheckedProperty);
			}
			set
			{
				SetValue(TextUncheckedProperty, value);
			}
		}
	}
}
