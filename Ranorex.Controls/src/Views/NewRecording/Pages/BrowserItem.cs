/*
 * Adapts a BrowserInfo to IItem for the browser tiles, reading image and name from Browser on each
 * access.
 */
using System.Drawing;
using Ranorex.Controls.Components;
using Ranorex.Controls.Models;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    internal class BrowserItem : IItem
    {
        public BrowserItem(BrowserInfo browser)
        {
            Browser = browser;
        }
        public BrowserInfo Browser { get; set; }
        public Image Image => Browser.WizardImage;
        public string Text => Browser.DisplayName;
    }
}
