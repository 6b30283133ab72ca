/*
 * Collects a browser choice, a start URL and an incognito flag for a web recording. Init attaches
 * the URL handlers, fills the URL history and browser tiles, and selects the first browser. Each
 * selection change, URL edit and incognito toggle goes through UpdateEnabled. That method decides
 * whether recording is allowed and keeps the incognito checkbox and warning icon in line with the
 * chosen browser.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Controls.Components;
using Ranorex.Controls.Models;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    internal partial class ChooseBrowser : UserControl
    {
        private readonly string initText = "http://";
        private readonly int slots = 5;
        private INavigationControl nav;
        private int browserItemHeight;

        public ChooseBrowser()
        {
            InitializeComponent();
            Resize += ChooseBrowser_Resize;

            ttChromeWarning.SetToolTip(pbWarning,
                "Please allow the Ranorex plugin to use incognito mode in the Chrome extension settings.");
        }

        public string Url => cbUrl.Text;
        public bool IncognitoMode => cbIncognito.Checked;
        public BrowserInfo Browser { get; private set; }

        internal void Init(INavigationControl nav, List<BrowserInfo> browser, List<string> urls, Components.ILayoutStyle style)
        {
            this.nav = nav;
            cbUrl.SelectedIndexChanged += tbUrl_SelectedIndexChanged;
            cbUrl.TextChanged += tbUrl_TextChanged;
            cbUrl.Items.AddRange(urls.ToArray());
            cbUrl.Text = urls.Count > 0 ? urls[0] : initText;

            style.Apply(lvBrowser);
            style.Apply(lWeb);
            style.Apply(lBrowser);
            style.Apply(lOptions);
            browserItemHeight = style.Resolve<int>("BrowserItemHeight");

            lvBrowser.SelectedAction = (item) =>
            {
                Browser = item.Browser;
                UpdateEnabled();
            };

            lvBrowser.NoSelectionAction = () =>
            {
                Browser = null;
                UpdateEnabled();
            };

            foreach(var b in browser)
            {
                lvBrowser.Items.Add(new BrowserItem(b));
                lvBrowser.UpdateItems();
            }
            lvBrowser.SelectFirst();
            UpdateEnabled();
            UpdateSize();
        }

        private static bool ValidateUrl(string url)
        {
            return url.Trim() != string.Empty && !"http://".StartsWith(url.Trim()) && !"https://".StartsWith(url.Trim());
        }

        private void ChooseBrowser_Resize(object sender, EventArgs e)
        {
            UpdateSize();
        }

        private void UpdateSize()
        {
            lvBrowser.AjustTileSizeForItems(slots, 1);
            lvBrowser.LayoutItems();
        }

        private void UpdateEnabled()
        {
            nav.EnableRec = Browser != null && ValidateUrl(cbUrl.Text);

            // Unchecking raises CheckedChanged and re-enters this method once; on that pass the
            // box is already unchecked, so it goes no deeper.
            if(Browser != null && !Browser.SupportsIncognitoMode)
            {
                cbIncognito.Checked = false;
                cbIncognito.Enabled = false;
            }
            else
            {
                cbIncognito.Enabled = true;
            }

            // Prefix match on the launch tag, so any tag starting with "chrom" qualifies.
            pbWarning.Visible = Browser != null
                            && Browser.LaunchTag.StartsWith("chrom")
                            && cbIncognito.Checked;
        }

        private void tbUrl_TextChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
        }

        private void tbUrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
        }

        private void cbIncognito_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
        }
    }
}
