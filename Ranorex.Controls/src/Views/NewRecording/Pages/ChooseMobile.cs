/*
 * Page of a new-recording wizard where the user picks a mobile device, then an app or a web entry
 * on that device, and for web entries a URL. Init receives the device list, an app-list delegate
 * and the navigation control. Choosing a device fetches its apps on a UiTask, and the resulting
 * items fill the app chooser. Device, App and Technology change only through the chooser
 * callbacks, and each change reruns UpdateEnabledState, which turns the navigation's record switch
 * on or off. Init must run before the page is used, because the callbacks and nav are set there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Controls.Components;
using Ranorex.Controls.Components.Controls;
using Ranorex.Controls.Models;
using Ranorex.Controls.Properties;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Threading;
using Ranorex.Libs;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    using CheckBox = System.Windows.Forms.CheckBox;
    using ComboBox = System.Windows.Forms.ComboBox;
    using ToolTip = System.Windows.Forms.ToolTip;
    internal sealed class ChooseMobile : UserControl
    {
        #region static fields
        /// <summary>
        /// Fallback text put into the URL box when Init gets no URLs; ValidateUrl rejects it as it
        /// stands, so recording stays disabled until more is typed.
        /// </summary>
        private static readonly string initText = "http://";
        /// <summary>
        /// One slot count shared by both choosers' Init calls and by the tile sizing in UpdateSize,
        /// so the two stay in step.
        /// </summary>
        private static readonly int slots = 5;
        #endregion

        #region fields
        private readonly List<DeviceItem> devices = new List<DeviceItem>();
        /// <summary>
        /// Guards Device, the task reference and app-list resets. The device-selection callback
        /// takes it and then calls RefreshAppsAsync, which takes it again; this works because C#
        /// locks are reentrant on the same thread.
        /// </summary>
        private readonly object lockobj = new object();
        private Func<IRemoteEndpointInformation, List<AppInformation>> getAppListFunction;
        private INavigationControl nav;
        /// <summary>
        /// Last app list a fetch produced; the parameterless UpdateApps redisplays it.
        /// </summary>
        private List<AppItem> apps = new List<AppItem>();
        /// <summary>
        /// Current background app fetch, replaced on each refresh.
        /// </summary>
        private UiTask<List<AppItem>> task;

        private IContainer components;
        private ChooseDeviceDesignAble chooseDeviceControl;
        private Label lDevice;
        private ChooseAppDesignAble chooseAppControl;
        private Label lWeb;
        private ComboBox cbUrl;
        private Label label1;
        private CheckBox cbRestartApp;
        private ToolTip ttRestartApp;
        private PictureBox pbInfo;
        #endregion

        public ChooseMobile()
        {
            // A no-op default, so the app chooser's add callback can invoke AddAppAction before a
            // caller assigns one.
            AddAppAction = () => { };

            DoubleBuffered = true;
            InitializeComponent();
            Resize += ChooseMobile_Resize;
            // The device chooser's add button is hidden when FeatureFlags.WebDriver is set.
            chooseDeviceControl.AddVisible = !FeatureFlags.WebDriver;
            // When the app chooser's scrollbar changes its size, the restart checkbox and the info
            // icon are realigned to its add button.
            chooseAppControl.ScrollBarChangedControlSize = () =>
                                                           {
                                                               chooseAppControl.AlignHeightToAddButton(cbRestartApp);
                                                               chooseAppControl.AlignHeightToAddButton(pbInfo);
                                                           };
            ttRestartApp.SetToolTip(cbRestartApp, Resources.DescAndroidRestartApp);
            ttRestartApp.SetToolTip(pbInfo, Resources.DescAndroidRestartApp);
        }

        public IRemoteEndpointInformation Device { get; private set; }

        public string Url { get { return cbUrl.Text; } }

        public AppInformation App { get; private set; }

        public bool ResetInitialState { get { return cbRestartApp.Checked; } }

        public Action AddAppAction { get; set; }

        public Technology Technology { get; private set; }

        /// <summary>
        /// Reloads the app chooser for the current Device in the background and does nothing while
        /// no device is chosen. The list is first emptied with a loading hint and Add is disabled.
        /// On success the fetched items replace apps and Add is re-enabled; on failure only the
        /// hint changes, and Add stays disabled.
        /// </summary>
        public void RefreshAppsAsync()
        {
            lock (lockobj)
            {
                // Copied into a local, so the background call keeps the device chosen now even if
                // Device changes before it runs.
                var device = Device;
                if (device == null) return;

                EmptyApps(Resources.NewRecordingMobileEmptyApps);

                // Any earlier fetch is cancelled before the task field is overwritten.
                if (task != null) task.Cancel();
                chooseAppControl.AddEnabled = false;
                task = UiTask<List<AppItem>>.Create(this);
                task.Do(() => GetAppItems(device))
                    .Succeeded(apps =>
                               {
                                   this.apps = apps;
                                   UpdateApps();
                                   chooseAppControl.AddEnabled = true;
                               })
                    .Failed(_ => ShowFetchAppsFailed())
                    .Start();
            }
        }

        /// <summary>
        /// Shows message and caption in a modal error box owned by this page; exc is not used.
        /// </summary>
        public void ShowError(string caption, string message, Exception exc)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Wires the page up. Icons go into static fields of AppItem and DeviceItem, so they apply
        /// to every item of those types. Selecting a device sets Device and refreshes its apps, and
        /// clearing that selection drops Device and empties the list. Selecting an app copies
        /// Technology and App from the item, and clearing it falls back to MobileNative with no
        /// app, which disables recording.
        /// </summary>
        internal void Init(INavigationControl nav, List<IRemoteEndpointInformation> devices, Func<IRemoteEndpointInformation, List<AppInformation>> getAppList,
                           List<string> urls, ILayoutStyle style)
        {
            getAppListFunction = getAppList;
            // nav is stored before any handler is attached, because UpdateEnabledState reads and
            // writes nav.EnableRec.
            this.nav = nav;

            AppItem.BrowserIcon = style.Resolve<Image>("RxBrowserIcon");
            AppItem.AppIcon = style.Resolve<Image>("AppIcon");
            DeviceItem.AndroidIcon = style.Resolve<Image>("AndroidDevice");
            DeviceItem.IosIcon = style.Resolve<Image>("IosDevice");

            style.Apply(lDevice);
            style.Apply(lWeb);
            style.Apply(label1);

            devices.ForEach(d => this.devices.Add(new DeviceItem(d)));
            chooseDeviceControl.Init(Resources.NewRecordingChooseDeviceAdd, this.devices, style, slots, Resources.NewRecordingChooseDeviceHint);
            chooseDeviceControl.SelectedAction = item =>
                                                 {
                                                     lock (lockobj)
                                                     {
                                                         Device = item.Info;
                                                         chooseAppControl.AddEnabled = true;
                                                         RefreshAppsAsync();
                                                     }
                                                 };
            chooseDeviceControl.NoSelectionAction = () =>
                                                    {
                                                        lock (lockobj)
                                                        {
                                                            Device = null;
                                                            chooseAppControl.AddEnabled = false;
                                                            EmptyApps(Resources.NewRecordingChooseDeviceNoSelection);
                                                        }
                                                    };

            chooseAppControl.Init(Resources.NewRecordingChooseAppAdd, apps, style, slots, "");
            chooseAppControl.SelectedAction = item =>
                                              {
                                                  Technology = item.Technology;
                                                  App = item.Info;
                                                  UpdateEnabledState();
                                              };
            chooseAppControl.NoSelectionAction = () =>
                                                 {
                                                     Technology = Technology.MobileNative;
                                                     App = null;
                                                     UpdateEnabledState();
                                                 };
            chooseAppControl.AddAction = () => AddAppAction();

            // Handlers are attached before items and text are set, so setting the initial text
            // already runs UpdateEnabledState.
            cbUrl.SelectedIndexChanged += tbUrl_SelectedIndexChanged;
            cbUrl.TextChanged += tbUrl_TextChanged;
            cbUrl.Items.AddRange(urls.ToArray());
            // tbUrl.Text = ... triggers tbUrl_TextChanged
            cbUrl.Text = urls.Count > 0 ? urls[0] : initText;
            chooseDeviceControl.SelectFirst();
        }

        /// <summary>
        /// Rebuilds devices in place, since this same list object was handed to chooseDeviceControl
        /// in Init. The chooser is then refreshed and its first entry selected, with layout
        /// suspended so the page lays out once.
        /// </summary>
        internal void UpdateDevices(List<IRemoteEndpointInformation> list)
        {
            SuspendLayout();
            devices.Clear();
            list.ForEach(d => devices.Add(new DeviceItem(d)));
            chooseDeviceControl.UpdateItems(devices);
            chooseDeviceControl.SelectFirst();
            ResumeLayout();
        }

        private static bool ValidateUrl(string url)
        {
            return url.Trim() != string.Empty && !"http://".StartsWith(url.Trim()) && !"https://".StartsWith(url.Trim());
        }

        private void ChooseMobile_Resize(object sender, EventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// Tiles are sized for the slot count in one row before each chooser recomputes its own
        /// size.
        /// </summary>
        private void UpdateSize()
        {
            chooseDeviceControl.AjustTileSizeForItems(slots, 1);
            chooseAppControl.AjustTileSizeForItems(slots, 1);

            chooseAppControl.UpdateSize();
            chooseDeviceControl.UpdateSize();
        }

        /// <summary>
        /// Leaves the empty list and the disabled Add button as RefreshAppsAsync set them, and
        /// replaces only the hint.
        /// </summary>
        private void ShowFetchAppsFailed()
        {
            chooseAppControl.HintText = Resources.NewRecordingChooseAppFailed;
        }

        private void UpdateApps()
        {
            UpdateApps(apps, Resources.NewRecordingChooseAppHint);
        }

        private void EmptyApps(string hint)
        {
            UpdateApps(new List<AppItem>(), hint);
        }

        /// <summary>
        /// Replaces the chooser's items and hint, selects the first item and refreshes the enabled
        /// state, with layout suspended so the change is laid out once.
        /// </summary>
        private void UpdateApps(List<AppItem> items, string hint)
        {
            SuspendLayout();
            chooseAppControl.HintText = hint;
            chooseAppControl.UpdateItems(items);
            chooseAppControl.SelectFirst();
            UpdateEnabledState();
            ResumeLayout();
        }

        /// <summary>
        /// Runs inside the UiTask. The result always starts with a generic web entry, followed by
        /// one entry per app. Apps whose PlatformName equals the given name become web entries that
        /// carry their AppInformation, and all others become native entries. Two apps with one such
        /// match give three items, two of them web.
        /// </summary>
        private List<AppItem> GetAppItems(IRemoteEndpointInformation device)
        {
            var apps = getAppListFunction(device);
            var items = new List<AppItem> { AppItem.CreateWebItem() };

            foreach (var app in apps)
            {
                if (app.PlatformName == "ranorex.RxServiceApp")
                {
                    items.Add(AppItem.CreateWebItemForSafari(app));
                    continue;
                }

                items.Add(AppItem.CreateFromInfo(app));
            }

            return items;
        }

        /// <summary>
        /// Enables the URL row only for web technology. EnableRec becomes true when a device is
        /// chosen and either a native app or a web entry with a valid URL is chosen. The entry from
        /// CreateWebItem has no App, so only the URL decides for it.
        /// </summary>
        private void UpdateEnabledState()
        {
            // Web
            var web = Technology == Technology.MobileWeb;
            // Both controls are set from one check on lWeb, so they stay in step.
            if (lWeb.Enabled != web)
            {
                lWeb.Enabled = web;
                cbUrl.Enabled = web;
            }
            // Control-Buttons
            var show = Device != null
                       && ((App != null && Technology == Technology.MobileNative)
                           || (Technology == Technology.MobileWeb && ValidateUrl(cbUrl.Text)));
            // Skips the write when EnableRec already has the wanted value.
            if (nav.EnableRec == show) return;
            nav.EnableRec = show;
        }

        private void tbUrl_TextChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        private void tbUrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(ChooseMobile));
            lDevice = new Label();
            lWeb = new Label();
            cbUrl = new ComboBox();
            label1 = new Label();
            cbRestartApp = new CheckBox();
            ttRestartApp = new ToolTip(components);
            chooseAppControl = new ChooseAppDesignAble();
            chooseDeviceControl = new ChooseDeviceDesignAble();
            pbInfo = new PictureBox();
            ((ISupportInitialize)pbInfo).BeginInit();
            SuspendLayout();
            // 
            // lDevice
            // 
            resources.ApplyResources(lDevice, "lDevice");
            lDevice.Name = "lDevice";
            // 
            // lWeb
            // 
            resources.ApplyResources(lWeb, "lWeb");
            lWeb.Name = "lWeb";
            // 
            // cbUrl
            // 
            resources.ApplyResources(cbUrl, "cbUrl");
            cbUrl.FormattingEnabled = true;
            cbUrl.Name = "cbUrl";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // cbRestartApp
            // 
            resources.ApplyResources(cbRestartApp, "cbRestartApp");
            cbRestartApp.Checked = true;
            cbRestartApp.CheckState = CheckState.Checked;
            cbRestartApp.Name = "cbRestartApp";
            cbRestartApp.UseVisualStyleBackColor = true;
            // 
            // ttRestartApp
            // 
            ttRestartApp.AutoPopDelay = 32000;
            ttRestartApp.InitialDelay = 500;
            ttRestartApp.ReshowDelay = 100;
            ttRestartApp.ToolTipIcon = ToolTipIcon.Info;
            ttRestartApp.ToolTipTitle = "Restart app";
            // 
            // chooseAppControl
            // 
            chooseAppControl.AddEnabled = true;
            resources.ApplyResources(chooseAppControl, "chooseAppControl");
            chooseAppControl.HintText = "";
            chooseAppControl.ItemDisplaySize = new Size(100, 65);
            chooseAppControl.Name = "chooseAppControl";
            // 
            // chooseDeviceControl
            // 
            chooseDeviceControl.AddEnabled = true;
            resources.ApplyResources(chooseDeviceControl, "chooseDeviceControl");
            chooseDeviceControl.HintText = "";
            chooseDeviceControl.ItemDisplaySize = new Size(100, 65);
            chooseDeviceControl.Name = "chooseDeviceControl";
            // 
            // pbInfo
            // 
            pbInfo.ErrorImage = Images.InfoGray24;
            pbInfo.Image = Images.InfoGray24;
            pbInfo.InitialImage = Images.InfoGray24;
            resources.ApplyResources(pbInfo, "pbInfo");
            pbInfo.Name = "pbInfo";
            pbInfo.TabStop = false;
            // 
            // ChooseMobile
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pbInfo);
            Controls.Add(cbRestartApp);
            Controls.Add(label1);
            Controls.Add(cbUrl);
            Controls.Add(lWeb);
            Controls.Add(chooseAppControl);
            Controls.Add(lDevice);
            Controls.Add(chooseDeviceControl);
            Name = "ChooseMobile";
            ((ISupportInitialize)pbInfo).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Device chooser item that wraps an endpoint for display.
    /// </summary>
    internal class DeviceItem : IItem
    {
        public static Image AndroidIcon;
        public static Image IosIcon;

        public DeviceItem(IRemoteEndpointInformation info)
        {
            Info = info;
        }

        public IRemoteEndpointInformation Info { get; private set; }

        /// <summary>
        /// Any platform other than Android gets IosIcon; both icons are null until Init sets them.
        /// </summary>
        public Image Image
        {
            get
            {
                if (Info.Platform.MobilePlatform == RemotePlatform.Android)
                    return AndroidIcon;
                return IosIcon;
            }
        }

        public string Text { get { return Info.DisplayName; } }
    }

    /// <summary>
    /// Chooser item for an app or a web entry; its Technology tells the page which kind was picked.
    /// </summary>
    internal class AppItem : IItem
    {
        public static Image AppIcon;
        public static Image BrowserIcon;

        private AppItem(AppInformation info, Image icon)
        {
            Info = info;
            Image = icon;
            Text = info.DisplayName;
        }

        /// <summary>
        /// Leaves Info null; CreateWebItem uses this for the generic web entry.
        /// </summary>
        private AppItem(string text, Image icon)
        {
            Text = text;
            Image = icon;
        }

        public AppInformation Info { get; private set; }

        public Technology Technology { get; private set; }

        public Image Image { get; private set; }

        public string Text { get; private set; }

        public static AppItem CreateFromInfo(AppInformation info)
        {
            return new AppItem(info, AppIcon) { Technology = Technology.MobileNative };
        }

        public static AppItem CreateWebItem()
        {
            return new AppItem("Web", BrowserIcon) { Technology = Technology.MobileWeb };
        }

        public static AppItem CreateWebItemForSafari(AppInformation info)
        {
            return new AppItem(info, BrowserIcon) { Technology = Technology.MobileWeb };
        }
    }

    //to make sure the form designer screen shows the custom control correctly
    internal class ChooseAppDesignAble : ChooseAndAddTypedWrapper<AppItem> { }
    /// <summary>
    /// Concrete typed chooser for devices, matching the app chooser above.
    /// </summary>
    internal class ChooseDeviceDesignAble : ChooseAndAddTypedWrapper<DeviceItem> { }
}
