using Newtonsoft.Json.Linq;
using Ranorex.SharedWeb.ObroNix.Web.WebApi;

namespace RanorexDriver.Interfaces
{
    /// <summary>
    /// Ranorex-specific WebDriver operations that exceed the selenium
    /// specification.
    /// </summary>
    public interface IRxWebDriver
    {
        /// <summary>
        /// Ranorex screenshot extension that yields the same result as
        /// GetScreenshot, but without a session id.
        /// </summary>
        [ApiGet("rx/screenshot")]
        [ApiResultType(Ranorex.SharedWeb.ObroNix.Http.MimeTypes.ImagePng)]
        byte[] GetScreenshot();

        /// <summary>
        /// Get the RanorexId from a point on the desktop at the given x and y locations.
        /// If X and Y are set, they must be within the resolution of the display.
        /// </summary>
        /// <param name="x">X location from the top left of the desktop.</param>
        /// <param name="y">Y location from the top left of the desktop.</param>
        /// <returns>The element at the given location.</returns>
        [ApiPost("rx/frompoint?x=:x&y=:y")]
        JObject GetFromPoint(int x, int y);
        
        /// <summary>
        /// Return a Ranorex element path Xml fragment. Useful for the Ranorex SpyExtension.
        /// </summary>
        /// <param name="elemId">ElementId to get path from</param>
        /// <returns>Xml fragment to the given element.</returns>
        [ApiPost("rx/path/:elemId")]
        JObject BuildElementPath(string elemId);
    }
}
