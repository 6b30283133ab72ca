/*
 * Nested DTOs that Newtonsoft.Json turns into one object: a key holding "main-window", which holds
 * a window's position, size and size mode, with every value written as a JSON string.
 */
using Newtonsoft.Json;

namespace Ranorex.Core.Utils.Domain
{
    internal class FirefoxMainWindowConfig
    {
        [JsonProperty("screenX")] public string ScreenX { get; set; }

        [JsonProperty("screenY")] public string ScreenY { get; set; }

        [JsonProperty("width")] public string Width { get; set; }

        [JsonProperty("height")] public string Height { get; set; }

        [JsonProperty("sizemode")] public string Sizemode { get; set; }

        public FirefoxMainWindowConfig(int screenX, int screenY, int width, int height, Sizemode sizemode)
        {
            // Numbers are stored as text, so screenX 100 serializes as "100" in quotes, not as
            // 100.
            ScreenX = screenX.ToString();
            ScreenY = screenY.ToString();
            Width  = width.ToString();
            Height = height.ToString();
            // The enum member's name is lowercased, so a member named Maximized is written as
            // "maximized".
            Sizemode = sizemode.ToString().ToLower();
        }
    }
    internal class FirefoxBrowserConfig
    {
        [JsonProperty("main-window")] public FirefoxMainWindowConfig MainWindow { get; set; }

        public FirefoxBrowserConfig(FirefoxMainWindowConfig mainWindowConfig) => MainWindow = mainWindowConfig;

    }

    internal class FirefoxDto
    {
        /// <summary>
        /// The whole literal text is the JSON property name that wraps the browser config.
        /// </summary>
        [JsonProperty("chrome://browser/content/browser.xhtml")] public FirefoxBrowserConfig BrowserConfig { get; set; }
        public FirefoxDto(FirefoxBrowserConfig browserConfig) => BrowserConfig = browserConfig;
    }
}
