using Microsoft.Win32;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Reads the current Ranorex theme from the Windows Registry.
    /// Ranorex stores the active theme under HKCU\Software\Ranorex → "Theme".
    /// </summary>
    public class RegistryThemeProvider : IThemeProvider
    {
        /// <summary>
        /// Falls back to "light" when the key or value is missing or the value is not a string. The
        /// result is always lower-cased, so "Dark" becomes "dark".
        /// </summary>
        public string GetCurrentTheme()
        {
            // Ranorex stores the theme under: HKCU\Software\Ranorex → Theme value
            return (Registry.GetValue(
                @"HKEY_CURRENT_USER\Software\Ranorex",
                "Theme",
                "Light") as string ?? "Light")
                .ToLowerInvariant();
        }
    }
}
