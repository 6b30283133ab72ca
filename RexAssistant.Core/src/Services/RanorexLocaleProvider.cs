using ICSharpCode.Core;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Retrieves the current locale from Ranorex Studio's ResourceService.
    /// </summary>
    public class RanorexLocaleProvider : ILocaleProvider
    {
        public string GetCurrentLocale()
        {
            // This is the IDE's UI language code as SharpDevelop reports it.
            return ResourceService.Language;
        }
    }
}
