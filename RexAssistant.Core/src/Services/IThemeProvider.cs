namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Provides theme information for UI customization.
    /// </summary>
    public interface IThemeProvider
    {
        /// <summary>
        /// Gets the current theme name.
        /// </summary>
        string GetCurrentTheme();
    }
}
