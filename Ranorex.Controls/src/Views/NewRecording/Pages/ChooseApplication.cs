/*
 * Lets the user pick a desktop application from at most four tiles, add one through a file dialog,
 * and edit its command-line arguments. Init must run first. It stores the navigation control that
 * UpdateEnabled writes to, fills the tiles from the stored infos, and wires the tile control's
 * add, select, clear and delete callbacks. The applications list is kept newest first, unique by
 * display name and cut to the slot count; changes reach the tile control through UpdateApps. Text
 * typed in the arguments box is written straight into the selected DesktopAppInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Controls.Models;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    internal partial class ChooseApplication : UserControl
    {
        public static readonly string FileFilter = "Executable Files|*.exe;*.bat;*.cmd;*.jar|All Files|*.*";
        /// <summary>
        /// Maximum number of tiles kept, also used to fit the tile size.
        /// </summary>
        private static readonly int slots = 4;

        private INavigationControl nav;
        private List<DesktopAppInfo> storedApplications;
        private List<DesktopAppItem> applications = new List<DesktopAppItem>();

        public ChooseApplication()
        {
            InitializeComponent();
            Resize += ChooseApplication_Resize;
        }

        public List<DesktopAppInfo> Applications => applications.Select(a => a.Application).ToList();
        public DesktopAppInfo Application { get; private set; }

        public void Init(Components.ILayoutStyle style, INavigationControl nav, List<DesktopAppInfo> storedApplications)
        {
            this.nav = nav;
            BackColor = style.Resolve<Color>("BackgroundColor");
            this.storedApplications = storedApplications;
            style.Apply(lApp);
            style.Apply(lArgs);

            // Set before any DesktopAppItem is built, because items fall back to this icon when
            // icon extraction fails.
            DesktopAppItem.DefaultIcon = style.Resolve<Image>("AppDefaultIcon");
            // Stored infos are appended in order, so only the first four survive.
            UpdateAppsFromInfo(storedApplications);

            appControl.Init(Properties.Resources.NewRecordingChooseApplicationAdd,
                applications, style, slots, Properties.Resources.NewRecordingChooseApplicationHint);
            appControl.AddAction = () =>
            {
                OnNewApp();
            };

            appControl.SelectedAction = (appItem) =>
            {
                // Application is assigned before the text because setting the text raises
                // TextChanged and writes into Application; in the reverse order the new app's
                // arguments would be copied into the previous one.
                Application = appItem.Application;
                tbArguments.Text = appItem.Application.Arguments;
                UpdateEnabled();
            };

            appControl.NoSelectionAction = () =>
            {
                // Cleared first so that emptying the box leaves the previously selected app's
                // arguments untouched.
                Application = null;
                tbArguments.Text = string.Empty;
                UpdateEnabled();
            };

            appControl.DeleteAction = (item) =>
            {
                applications.Remove(item);
                UpdateApps();
                appControl.SelectFirst();
            };
            appControl.SelectFirst();
            UpdateSize();
        }

        /// <summary>
        /// Rebuilds the tiles from the stored infos, discarding added or deleted entries. Argument
        /// edits to stored apps remain, since they changed the same info objects.
        /// </summary>
        public void ResetApplications()
        {
            UpdateAppsFromInfo(storedApplications);
            UpdateApps();
            appControl.SelectFirst();
        }

        private void ChooseApplication_Resize(object sender, EventArgs e)
        {
            UpdateSize();
        }

        private void UpdateSize()
        {
            appControl.Width = Width;
            appControl.UpdateSize();
            appControl.AjustTileSizeForItems(slots, 1);

            tbArguments.Width = Width;
        }

        private void UpdateAppsFromInfo(List<DesktopAppInfo> appInfos)
        {
            applications.Clear();
            appInfos.ForEach((s) => AddApp(s, InsertLocation.Last));
        }

        private void UpdateApps()
        {
            appControl.UpdateItems(applications);
            UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            // Recording is possible only while a tile is selected.
            nav.EnableRec = appControl.Selected != null;
        }

        private void OnNewApp()
        {
            var dialog = new OpenFileDialog
            {
                Filter = FileFilter,
                Multiselect = false,
                RestoreDirectory = true
            };

            // Cancelling leaves the list unchanged.
            if(dialog.ShowDialog(this) != DialogResult.OK)
                return;

            var app = new DesktopAppInfo() { Path = dialog.FileName };
            AddApp(app);
            UpdateApps();
            appControl.SelectFirst();
        }

        /// <summary>
        /// With slots 4 and tiles [A,B,C,D]: adding C first gives [C,A,B,D], and adding a new E
        /// gives [E,A,B,C,D], trimmed to [E,A,B,C].
        /// </summary>
        private void AddApp(DesktopAppInfo app, InsertLocation insert = InsertLocation.First)
        {
            var item = new DesktopAppItem(app);
            // Duplicates are judged by display name, so two paths ending in the same file name
            // replace each other.
            var existingItem = applications.FirstOrDefault(a => a.Text == item.Text);
            if(existingItem != null)
            {
                applications.Remove(existingItem);
            }

            if(insert == InsertLocation.First)
                applications.Insert(0, item);
            else
                applications.Add(item);
            if(applications.Count > slots)
                applications = applications.GetRange(0, slots);
        }

        private void tbArguments_TextChanged(object sender, EventArgs e)
        {
            UpdateArguments();
        }

        private void UpdateArguments()
        {
            // Without a selection the typed text is stored nowhere.
            if(Application != null)
                Application.Arguments = tbArguments.Text;
        }

        private enum InsertLocation
        {
            First,
            Last
        }
    }
}
