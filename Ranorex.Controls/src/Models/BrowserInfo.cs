/*
 * Describes a browser choice for configuration and turns it into a Browser through ToBrowser.
 * XmlIgnore keeps the bitmap and the derived incognito flag out of XML serialization.
 */
using System.Drawing;
using System.Xml.Serialization;
using Ranorex.Core.Utils.Domain;

namespace Ranorex.Controls.Models
{
  internal class BrowserInfo
  {
    public string DisplayName { get; set; } = string.Empty;
    public string Path = string.Empty;
    public string LaunchTag = string.Empty;
    public string WhitelistProcessName { get; set; } = string.Empty;

    [XmlIgnore]
    public Bitmap WizardImage { get; set; }
    public bool IncognitoMode;
    public bool ClearCache;
    public bool ClearCodeCache;
    public bool ClearServiceWorker;

    /// <summary>
    /// Every read builds a new Browser from LaunchTag just to ask whether it supports incognito
    /// mode.
    /// </summary>
    [XmlIgnore]
    public bool SupportsIncognitoMode => ToBrowser().SupportsIncognitoMode;

    public Browser ToBrowser()
    {
      var browser = Browser.Create(this.LaunchTag);
      browser.KillExistingBrowser = this.ClearCache;
      browser.ClearCache = this.ClearCache;
      browser.IncognitoMode = this.IncognitoMode;

      return browser;
    }
  }
}
