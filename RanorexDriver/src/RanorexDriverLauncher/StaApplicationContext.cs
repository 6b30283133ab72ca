/*
 * Runs the launcher's tray interface as a WinForms ApplicationContext. StaApplicationContext
 * creates a DeviceManager and a ViewManager, subscribes the view to status changes and then
 * initialises the device manager; disposal unsubscribes and terminates it. ViewManager owns the
 * tray icon and builds its context menu the first time it opens. It shows balloon messages through
 * a hidden WPF window's dispatcher and turns device status into tray text and status-view rows.
 * Restart and Exit go through the ServerEventManager to Program's StartServer and StopServer, and
 * Exit then ends the message loop.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using ADR_Library.Agent;
using ADR_Library.Properties;
using RanorexDriverLauncher.Utils;
using WpfFormLibrary.View;
using WpfFormLibrary.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace RanorexDriverLauncher
{
    /// <summary>
    /// Owns the device manager and the view manager for as long as Application.Run uses this
    /// context.
    /// </summary>
    public sealed class StaApplicationContext : ApplicationContext
    {
        
        ViewManager _viewManager;
        DeviceManager _deviceManager;

        public StaApplicationContext(RanorexDriverLauncher.Utils.DriverConfig globalConfig, ServerEventManager serverEvents)
        {
            _deviceManager = new DeviceManager();
            
            // ViewManager's constructor already calls Start on the device manager, before the
            // status handler below is attached.
            _viewManager = new ViewManager(_deviceManager, globalConfig, serverEvents);

            // The handler is attached before Initialise, so a status change raised during
            // initialisation reaches the tray view.
            _deviceManager.OnStatusChange += _viewManager.OnStatusChange;

            _deviceManager.Initialise();
        }
        /// <summary>
        /// Passes on the config that Program.StartServer reloads, so the tray port label follows a
        /// restart.
        /// </summary>
        public void ApplyConfig(RanorexDriverLauncher.Utils.DriverConfig config)
        {
            _viewManager.ApplyConfig(config);
        }
        protected override void Dispose(bool disposing)
        {
            // The handler is removed only while both managers exist; both fields are then cleared,
            // so a second call neither unsubscribes nor terminates again.
            if (_deviceManager != null && _viewManager != null)
            {
                _deviceManager.OnStatusChange -= _viewManager.OnStatusChange;
            }

            if (_deviceManager != null)
            {
                _deviceManager.Terminate();
            }

            _deviceManager = null;
            _viewManager = null;
        }
    }

    /// <summary>
    /// Tray icon and menu for the driver; it keeps the current config for the port label and passes
    /// Restart and Exit on to the ServerEventManager.
    /// </summary>
    public class ViewManager : IDisposable
    {
        private RanorexDriverLauncher.Utils.DriverConfig m_RanorexDriverConfig;
        private readonly ServerEventManager _ServerEventManager;
        /// <summary>
        /// A WPF window that is never shown, used only for its Dispatcher so that balloon tips run
        /// on the thread that created it.
        /// </summary>
        private readonly System.Windows.Window _hiddenWindow;
        private bool isDisposed;
        private readonly NotifyIcon _notifyIcon;
        private readonly IDeviceManager _deviceManager;
        private AboutView _aboutView;
        private readonly AboutViewModel _aboutViewModel;
        private readonly StatusView _statusView;
        private readonly StatusViewModel _statusViewModel;
        /// <summary>
        /// _startDeviceMenuItem is built as the status label and _stopDeviceMenuItem as the port
        /// label; both, like _exitMenuItem, stay null until the context menu first opens.
        /// </summary>
        private ToolStripMenuItem _startDeviceMenuItem;
        private ToolStripMenuItem _stopDeviceMenuItem;
        private ToolStripMenuItem _exitMenuItem;
        

        public ViewManager(IDeviceManager deviceManager, RanorexDriverLauncher.Utils.DriverConfig globalConfig, ServerEventManager serverEvents)
        {
            _deviceManager = deviceManager;

            _ServerEventManager = serverEvents;
            m_RanorexDriverConfig = globalConfig; 
            System.ComponentModel.IContainer components = new System.ComponentModel.Container();
            // The icon is visible as soon as the view manager is built; its context menu starts
            // empty and is filled in ContextMenuStrip_Opening.
            _notifyIcon = new NotifyIcon(components)
            {
                
                ContextMenuStrip = new ContextMenuStrip(),
                Icon = RanorexDriver.Properties.Resources.RanoIcon, //Loading Ranorex Logo trayicon
                Text = "Ranorex Driver",
                Visible = true
            };
            _notifyIcon.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
            _notifyIcon.DoubleClick += NotifyIcon_DoubleClick;
            _notifyIcon.MouseUp += NotifyIcon_MouseUp;

            _aboutViewModel = new AboutViewModel();

            // Both view models share one WPF image built from the tray icon resource.
            _statusViewModel = new StatusViewModel(){Icon = AppIcon};
            _aboutViewModel.Icon = _statusViewModel.Icon;
            _statusView = new StatusView();
            _hiddenWindow = new System.Windows.Window();
            _hiddenWindow.Hide();
            _deviceManager.Start();
        }

        /// <summary>
        /// Builds a new WPF BitmapSource from the tray icon's handle on every read.
        /// </summary>
        private ImageSource AppIcon
        {
            get
            {
                return Imaging.CreateBitmapSourceFromHIcon(
                    RanorexDriver.Properties.Resources.RanoIcon.Handle,
                    System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
        }
        /// <summary>
        /// _stopDeviceMenuItem is created in ContextMenuStrip_Opening and is null until the tray
        /// menu has been opened once; it is then built from the stored config.
        /// </summary>
        public void ApplyConfig(RanorexDriverLauncher.Utils.DriverConfig config)
        {
            m_RanorexDriverConfig = config;
            if (_stopDeviceMenuItem != null)
                _stopDeviceMenuItem.Text = "Port Number : " + System.Convert.ToString(m_RanorexDriverConfig.LocalPort);
        }

        /// <summary>
        /// Displays a text ballon tip with the supplied message.
        /// </summary>
        /// <param name="text">The text you would like to display in the ballon tip</param>
        private void DisplayStatusMessage(string text)
        {
            // Invoke runs the update synchronously on the hidden window's thread; the balloon is
            // requested for 3000 ms with the text prefixed, for example 'Ranorex Driver: Running'.
            _hiddenWindow.Dispatcher.Invoke(() =>
            {
                _notifyIcon.BalloonTipText = "Ranorex Driver: " + text;
                _notifyIcon.ShowBalloonTip(3000);

            });
        }

        /// <summary>
        /// Updates the view models in the status view and the about view so they contain the
        /// latest information available on the device.
        /// </summary>
        private void UpdateStatusView()
        {
            if (_statusViewModel != null && _deviceManager != null)
            {
                // Each status flag value becomes a string; Device and Status are then inserted at
                // positions 0 and 1, so flags [Speed: 5] give the rows Device, Status, Speed.
                List<KeyValuePair<string, string>> listOfStatusFlags =
                    _deviceManager.StatusFlags.Select(n => new KeyValuePair<string, string>(n.Key, n.Value.ToString())).ToList();

                listOfStatusFlags.Insert(0, new KeyValuePair<string, string>("Device", _deviceManager.DeviceName));
                listOfStatusFlags.Insert(1, new KeyValuePair<string, string>("Status", _deviceManager.Status.ToString()));

                _statusViewModel.SetStatusFlags(listOfStatusFlags);
            }
        }

        /// <summary>
        /// Handles the device manager's status event: it refreshes the status rows, resets the icon
        /// and sets the tray text for the status, and only Initialised, Running and Starting also
        /// show a balloon.
        /// </summary>
        public void OnStatusChange()
        {
            UpdateStatusView();
            _notifyIcon.Icon = RanorexDriver.Properties.Resources.RanoIcon;
            switch (_deviceManager.Status)
            {
                // Initialised shows 'Ready' as tray text but 'Connecting' in the balloon.
                case DeviceStatus.Initialised:
                    _notifyIcon.Text = _deviceManager.DeviceName + ": Ready";
                    DisplayStatusMessage("Connecting");
                    break;
                case DeviceStatus.Running:
                    _notifyIcon.Text = _deviceManager.DeviceName + ": Running";
                    DisplayStatusMessage("Running");
                    break;
                case DeviceStatus.Starting:
                    _notifyIcon.Text = _deviceManager.DeviceName + ": Starting";
                    DisplayStatusMessage("Starting");
                    break;
                case DeviceStatus.Uninitialised:
                    _notifyIcon.Text = _deviceManager.DeviceName + ": Not Ready";
                    break;
                case DeviceStatus.Error:
                    _notifyIcon.Text = _deviceManager.DeviceName + ": Error Detected";
                    break;
                default:
                    _notifyIcon.Text = _deviceManager.DeviceName + ": -";
                    break;
            }

            // Open windows get a fresh icon image; _aboutView is null while the About window is
            // closed.
            if (_aboutView != null)
            {
                _aboutView.Icon = AppIcon;
            }
            if (_statusView != null)
            {
                _statusView.Icon = AppIcon;
            }
        }

        /// <summary>
        /// The status and port menu items are wired to this handler, so clicking them has no
        /// effect.
        /// </summary>
        private void StartStopReaderItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a menu item with text and tooltip; a null handler leaves the item with no Click
        /// subscriber.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemWithHandler(string displayText, string tooltipText, EventHandler eventHandler )
        {
            var item = new ToolStripMenuItem(displayText);
            if (eventHandler != null)
                item.Click += eventHandler;
            item.ToolTipText = tooltipText;
            return item;
        }
        private void ShowAboutView()
        {
            // Only one About window exists at a time: a second request activates it, and the
            // Closing handler clears the field so the next request opens a new one.
            if (_aboutView == null)
            {
                _aboutView = new AboutView { DataContext = _aboutViewModel };
                _aboutView.Closing += (sender, args) => { _aboutView = null; };
                _aboutView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                _aboutView.Show();
            }
            else
            {
                _aboutView.Activate();
            }

            _aboutView.Icon = AppIcon;

            var version = Assembly.GetAssembly(typeof(Ranorex.Core.ElementEngine)).GetName().Version;
            // The version shows three parts taken from the Ranorex core assembly, for example
            // 9.5.2 for an assembly version of 9.5.2.1234.
            _aboutViewModel.AddVersionInfo("Version", string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build));
           
        }

        private void ShowHelpItem_Click(object sender, EventArgs e)
        {
            ShowAboutView();
        }
        private void ShowWebSite_Click(object sender, EventArgs e)
        {
            // Opens the user guide in the default browser; UseShellExecute is required to start a
            // URL this way.
            Process.Start(new ProcessStartInfo("https://help.example/latest/interfaces-connectivity/driver/") { UseShellExecute = true});
        }

        private void ExitItem_Click(object sender, EventArgs e)
        {
            // Close the form, which closes the application.
            DisplayStatusMessage("Server Stopped");
            // The server is stopped before Application.Exit, which ends Application.Run in
            // Program.MainInternal; MainInternal then stops the server and disposes the STA
            // thread.
            _ServerEventManager.StopServer();
            Application.Exit();
        }
        private void ExitItem_RestartClick(object sender, EventArgs e)
        {
            // Restart Server
            DisplayStatusMessage("Server Restarting");
            // StartServer in Program rereads the config and builds a new server, so a port changed
            // in the file applies after this restart.
            _ServerEventManager.StopServer();
            _ServerEventManager.StartServer();
            DisplayStatusMessage("Server Re-Connected");
        }

        private void NotifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowAboutView();
        }

        private void NotifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            // NotifyIcon opens its menu only on right click by itself, so the left click calls its
            // non-public ShowContextMenu method through reflection.
            if (e.Button == MouseButtons.Left)
            {
                // Open the context menu on left click as well.
                typeof(NotifyIcon).GetMethod(
                    "ShowContextMenu",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(_notifyIcon, null);
            }

        }
        //To update ContextMenu Strip Status 
        public void UpdatStatusContextMenuStrip(string message)
        {
            // Index 0 is the status item in the order ContextMenuStrip_Opening adds items; before
            // the first opening the list is empty and nothing changes.
            if (_notifyIcon.ContextMenuStrip.Items != null && _notifyIcon.ContextMenuStrip.Items.Count > 0)
            {
                _notifyIcon.ContextMenuStrip.Items[0].Text = "Status : " + message;
            }
        }
        //To update ContextMenu Strip Port 
        public void UpdatePortContextMenuStrip(RanorexDriverLauncher.Utils.DriverConfig globalConfig)
        {
            if (_notifyIcon.ContextMenuStrip.Items != null && _notifyIcon.ContextMenuStrip.Items.Count > 0)
            {
                // Index 1 is the port item in that same build order.
                _notifyIcon.ContextMenuStrip.Items[1].Text = "Port Number : " + System.Convert.ToString(globalConfig.LocalPort);
            }
        }
        private void SetMenuItems()
        {
            // Runs on every opening once the menu exists and enables the three stored items.
            _startDeviceMenuItem.Enabled = true;
            _stopDeviceMenuItem.Enabled = true;
            _exitMenuItem.Enabled = true;
        }
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
            // The menu is built only on the first opening, in a fixed order: status, port,
            // separator, User Guide, About, separator, Restart, Exit; UpdatStatusContextMenuStrip
            // and UpdatePortContextMenuStrip depend on that order.
            if (_notifyIcon.ContextMenuStrip.Items.Count == 0)
            {
                _startDeviceMenuItem = ToolStripMenuItemWithHandler("Status : Connected",
                    "Ranorex Driver Server Status",
                    StartStopReaderItem_Click);
                _notifyIcon.ContextMenuStrip.Items.Add(_startDeviceMenuItem);

                // The port label uses the config stored at this moment; later changes arrive
                // through ApplyConfig.
                _stopDeviceMenuItem = ToolStripMenuItemWithHandler("Port Number : " + System.Convert.ToString(m_RanorexDriverConfig.LocalPort),
                    "Running Port Number",
                    StartStopReaderItem_Click);
                _notifyIcon.ContextMenuStrip.Items.Add(_stopDeviceMenuItem);
                _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                //To make a url navigate web
                _notifyIcon.ContextMenuStrip.Items.Add(ToolStripMenuItemWithHandler("User Guide",
                    "Navigates to the user guide",
                    ShowWebSite_Click));
                _notifyIcon.ContextMenuStrip.Items.Add(ToolStripMenuItemWithHandler("&About",
                    "About Details",
                    ShowHelpItem_Click));
                _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());

                //To Restart Ranorex Driver Server
                _notifyIcon.ContextMenuStrip.Items.Add(ToolStripMenuItemWithHandler("&Restart",
                    "Restart Ranorex Driver ",
                    ExitItem_RestartClick));

                _exitMenuItem = ToolStripMenuItemWithHandler("&Exit",
                    "Exit Ranorex Driver",
                    ExitItem_Click);
                _notifyIcon.ContextMenuStrip.Items.Add(_exitMenuItem);

            }
            SetMenuItems();
        }

        #region Disposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// isDisposed makes repeated calls harmless; managed members are released only on the
        /// Dispose path, not from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed) { return; }

            if (disposing)
            {
                _aboutViewModel.Dispose();
                _notifyIcon.Dispose();
                _statusViewModel.Dispose();
            }
            isDisposed = true;
        }
        ~ViewManager()
        {
            Dispose(false);
        }
        #endregion
    }
}
