/*
 * A user control for one endpoint that builds the endpoint's action menu fresh each time it is
 * opened. The menu content depends on the endpoint view model in DataContext, the shared static
 * AllowToSwitchRoot flag and whether the endpoint is local. The menu appears below the menu button
 * through a custom popup placement callback. Plugin-supplied actions get a wrapper that reports
 * failures in a message box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Ranorex.Libs;
using static Ranorex.Controls.Remote.EndpointsViewModel;

namespace Ranorex.Controls.Remote
{
    using Button = System.Windows.Controls.Button;
    using ContextMenu = System.Windows.Controls.ContextMenu;
    using Image = System.Windows.Controls.Image;
    using MenuItem = System.Windows.Controls.MenuItem;
    using Separator = System.Windows.Controls.Separator;

    /// <summary>
    /// Interaction logic for EndpointView.xaml
    /// </summary>
    public partial class EndpointView : UserControl
    {
        public EndpointView()
        {
            InitializeComponent();
            // The placement callback must be attached once, here, so every opening of actionsMenu
            // is positioned by placePopup.
            actionsMenu.CustomPopupPlacementCallback += placePopup;
        }

        /// <summary>
        /// Points are offsets from the target's top-left corner. For a 150-wide popup and a 20-wide
        /// button, x = -150 + 20 + 5 = -125, so the popup's right edge sits 5 px past the button's
        /// right edge. y is the button height minus 1. The incoming sizes and offset other than
        /// popupSize are ignored.
        /// </summary>
        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            int horizOffSet = -1;
            int verticlaOffSet = 5;
            var verticalPlacement = new CustomPopupPlacement(new Point(-popupSize.Width + menuButton.Width + verticlaOffSet, menuButton.Height + horizOffSet), PopupPrimaryAxis.Horizontal);

            return new CustomPopupPlacement[] { verticalPlacement };
        }

        private void HandleOpenMenuClick(object sender, RoutedEventArgs e)
        {
            // Without an endpoint view model there is nothing to bind commands to, so no menu is
            // opened.
            if (!(DataContext is IEndpointVM epVM))
            {
                return;
            }

            actionsMenu.PlacementTarget = menuButton;
            actionsMenu.IsOpen = true;

            var menu = menuButton.ContextMenu;
            // Items are rebuilt on every open, so the entries always reflect the endpoint's
            // current state and actions.
            menu.Items.Clear();

            // AllowToSwitchRoot is the static flag imported from EndpointsViewModel, so one
            // setting governs every endpoint view.
            if (AllowToSwitchRoot)
            {
                var imgAutomationRootActive = (BitmapImage)TryFindResource("ImgAutomationRootActive16");

                menu.Items.Add(new MenuItem
                {
                    Header = RemotePluginUiLocalization.CtxMenuSetAsAutomationRoot,
                    Command = epVM.CommandMakeCurrentHost,
                    Icon = new Image
                    {
                        Source = imgAutomationRootActive,
                        Width = 16,
                        Height = 16,
                        SnapsToDevicePixels = true
                    },
                    SnapsToDevicePixels = true
                });
            }

            // A local endpoint gets at most the automation-root entry; the detail, action, edit
            // and delete entries below are only for other endpoints.
            if (epVM is LocalEndpointVM)
                return;

            menu.Items.Add(new MenuItem
            {
                Header = RemotePluginUiLocalization.CtxMenuViewDetails,
                Command = epVM.CommandViewDetails
            });

            // Show plugin endpoint action entries in menu if there are any.
            CreateEndpointActionEntries(menu, epVM);

            // The separator before edit and delete is left out when this endpoint is the current
            // root.
            if (!epVM.IsCurrentRoot)
                menu.Items.Add(new Separator());

            menu.Items.Add(new MenuItem
            {
                Header = RemotePluginUiLocalization.CtxMenuEdit,
                Command = epVM.CommandEdit
            });

            menu.Items.Add(new MenuItem
            {
                Header = RemotePluginUiLocalization.CtxMenuDelete,
                Command = epVM.CommandDelete
            });

        }

        /// <summary>
        /// Adds a separator and then one entry per plugin action, only when the endpoint exposes at
        /// least one action. Each command is wrapped so that the exception handed to the callback
        /// is shown as an error box. Its title is ActionFailed1A formatted with the action's name.
        /// </summary>
        private void CreateEndpointActionEntries(ContextMenu menu, IEndpointVM endpoint)
        {
            if (endpoint.Actions.Count() > 0)
            {
                menu.Items.Add(new Separator());

                foreach (var action in endpoint.Actions)
                {
                    menu.Items.Add(new MenuItem
                    {
                        Header = action.Name,
                        Command = new Infrastructure.ErrorHandlingCommand(action.Command,
                            exc =>
                            {
                                MessageBox.Show(exc.Message,
                                    String.Format(Localization.ActionFailed1A, action.Name),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                            })
                    });
                }
            }
        }

        /// <summary>
        /// A right-click release on the button opens the same menu as the click handler.
        /// </summary>
        private void menuButton_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HandleOpenMenuClick(sender, e);
        }
    }
}
