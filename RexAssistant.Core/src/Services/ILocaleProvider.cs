using ICSharpCode.SharpDevelop.Gui;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Provides locale information for backend communication.
    /// </summary>
    public interface ILocaleProvider
    {
        /// <summary>
        /// Gets the current locale in BCP47 format (e.g., "en-US", "de").
        /// </summary>
        string GetCurrentLocale();
    }
}
