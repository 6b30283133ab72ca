/*
 * Code-behind of an overlay that shows a message, exposing converters for its markup and switching
 * visual states. The constructor loads the markup and enters the main state without animation. The
 * details buttons animate between the main and details states, and each size change picks the
 * small or large state by width. A copy button puts the details text on the clipboard and ignores
 * failures.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Data;
using Ranorex.Mvvm.Binding;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Controls.Wpf.Views
{
    /// <summary>
    /// Interaction logic for OverlayMessageView.xaml
    /// </summary>
    public partial class OverlayMessageView
    {
        // See: https://www.lipsum.com/
        private const string LoremIpsumShort = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut aliquip ex ea commodo consequat.";
        private const string LoremIpsumLong = "Sed ut perspiciatis unde omnis iste natus error sit voluptatem accusantium doloremque laudantium, totam rem aperiam, eaque ipsa quae ab illo inventore veritatis et quasi architecto beatae vitae dicta sunt explicabo. Nemo enim ipsam voluptatem quia voluptas sit aspernatur aut odit aut fugit, sed quia consequuntur magni dolores eos qui ratione voluptatem sequi nesciunt. Neque porro quisquam est, qui dolorem ipsum quia dolor sit amet, consectetur, adipisci velit, sed quia non numquam eius modi tempora incidunt ut labore et dolore magnam aliquam quaerat voluptatem. Ut enim ad minima veniam, quis nostrum exercitationem ullam corporis suscipit laboriosam, nisi ut aliquid ex ea commodi consequatur? Quis autem vel eum iure reprehenderit qui in ea voluptate velit esse quam nihil molestiae consequatur, vel illum qui dolorem eum fugiat quo voluptas nulla pariatur?";

        #region Design Support
        // Design support doesn't work currently
        public static readonly Message DesignTimeSmall = null;

        public static readonly Message DesignTimeLarge = null;
        #endregion Design Support

        /// <summary>
        /// Visible for a Message or derived instance; null or any other type collapses the element.
        /// </summary>
        public static readonly FuncConvertDelegate ShowWhenErrorAvailable = (v, _) => v is Message
                                                                                          ? Visibility.Visible
                                                                                          : Visibility.Collapsed;

        /// <summary>
        /// The converter parameter is expected to be a ResourceDictionary whose string keys are
        /// MessageBoxImage names; see ConvertMsgBoxImageToImageImpl.
        /// </summary>
        public static FuncConvertDelegate ConvertMsgBoxImageToImage = ConvertMsgBoxImageToImageImpl;

        public static readonly DependencyProperty ShowDetailsProperty =
            DependencyProperty.Register("ShowDetails",
                                        typeof(bool),
                                        typeof(OverlayMessageView),
                                        new PropertyMetadata(false));

        #region Public Properties
        public bool ShowDetails
        {
            get { return (bool) GetValue(ShowDetailsProperty); }
            set { SetValue(ShowDetailsProperty, value); }
        }
        #endregion Public Properties

        #region Construction
        public OverlayMessageView()
        {
            InitializeComponent();

            // Sets the initial state before any handler runs; false skips transitions so the view
            // opens directly in it.
            VisualStateManager.GoToState(this, StateMain.Name, false);
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Unlike ShowWhenErrorAvailable, any non-null value counts, whatever its type.
        /// </summary>
        public static readonly FuncConvertDelegate CollapseWhenNull = (v, _) => v != null
                                                                                    ? Visibility.Visible
                                                                                    : Visibility.Collapsed;
        #endregion Public Properties

        #region Private Methods
        /// <summary>
        /// Parses each dictionary key as a MessageBoxImage name via EnumEx.TryParse and returns the
        /// resource of the first key whose value equals the icon. Several MessageBoxImage names
        /// share one value, so a key "Error" also matches Hand and Stop. A non-string key, a wrong
        /// argument type or a null icon throws, and the catch turns that into
        /// DependencyProperty.UnsetValue, the same result as no match.
        /// </summary>
        private static object ConvertMsgBoxImageToImageImpl(object toConvert, object resDictUntyped)
        {
            try
            {
                var dict = ((ResourceDictionary) resDictUntyped);
                var msgBoxIcon = ((MessageBoxImage) toConvert);

                foreach (var key in dict.Keys)
                {
                    var enumValue = EnumEx.TryParse<MessageBoxImage>((string) key);
                    if (enumValue.HasValue && enumValue.Value == msgBoxIcon)
                    {
                        return dict[key];
                    }
                }

                // UnsetValue makes the binding use its FallbackValue or the property's default
                // instead of a converted value.
                return DependencyProperty.UnsetValue;
            }
            catch
            {
                return DependencyProperty.UnsetValue;
            }
        }
 
        private void HandleCloseDetailsClick(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, StateMain.Name, true);
        }

        private void HandleShowDetailsClick(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, StateDetails.Name, true);
        }

        /// <summary>
        /// Runs on every size change, so the state follows resizing: a width of 299 selects
        /// StateSmall, and 300 or more selects StateLarge.
        /// </summary>
        private void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Hacking the VisulStates for now
            if (ActualWidth < 300)
                VisualStateManager.GoToState(this, StateSmall.Name, true);
            else
                VisualStateManager.GoToState(this, StateLarge.Name, true);
        }

        private void HandleCopyToClipboardClick(object sender, RoutedEventArgs e)
        {
            // Any exception will inhibit message dialog showing => no client notification to user in case of error
            try
            {
                // textBoxDetails is the named details text box from the markup; Clipboard.SetText
                // can throw while another process holds the clipboard.
                Clipboard.SetText(textBoxDetails.Text);
            }
            catch
            { }
        }

        #endregion Private Methods
    }
}
