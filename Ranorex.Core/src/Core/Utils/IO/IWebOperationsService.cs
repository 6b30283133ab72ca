using System.Linq;

namespace Ranorex.Core.Utils.IO
{
    internal interface IWebOperationsService
    {
        /// <summary>
        /// Returns the url which belongs to <see cref="RanorexUrl"/>
        /// </summary>
        /// <param name="url"></param>
        /// <returns>The url to a certain service.</returns>
        string GetUrl(RanorexUrl url);

        /// <summary>
        /// Opens the url with the default browser.
        /// </summary>
        /// <param name="url">The website to open in the default browser.</param>
        void OpenUrl(string url);

        /// <summary>
        /// Opens the url which belongs to <see cref="RanorexUrl"/> with the default browser.
        /// It uses the specified url which belongs to <see cref="RanorexUrl"/> to open the default browser.
        /// The url which belongs to <see cref="RanorexUrl"/> is returned from the implementation and is not supposed to be changed by the caller. 
        /// </summary>
        /// <param name="url">The website to open in the default browser.</param>
        void OpenUrl(RanorexUrl url);
    }
}
