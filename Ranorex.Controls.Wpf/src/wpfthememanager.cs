using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Media;

using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.Wpf
{
    /// <summary>
    /// Provides managing the Ranorex:controls rendering theme.
    /// </summary>
    public static class WpfThemeManager
    {
        /// <summary>
        /// The palette starts empty, so GetColor throws and TryGetColor returns null until a theme
        /// is activated.
        /// </summary>
        static WpfThemeManager()
        {
            themeColorPalette = new Dictionary<string, Color>();

            // accessing PackUriHelper registers the pack URI scheme, which is otherwise not known as a valid IANA URI scheme
            if (!UriParser.IsKnownScheme("pack"))
            {
                Console.WriteLine("Register pack uri scheme: " + System.IO.Packaging.PackUriHelper.UriSchemePack);
            }
        }

        /// <summary>
        /// Activates the given <paramref name="theme"/>.
        /// </summary>
        /// <param name="theme">The theme to use.</param>
        public static void ActivateTheme(Theme theme)
        {
            SwitchToTheme(theme, true);
        }

        /// <summary>
        /// Gets the rendering color of the <paramref name="color"/> for the active theme.
        /// </summary>
        /// <param name="color"></param>
        /// <returns>Current rendering color</returns>
        public static Color GetColor(ThemeColor color)
        {
            // Throws KeyNotFoundException when the active palette lacks the key. Use TryGetColor
            // where that can happen.
            return themeColorPalette[color.Key];
        }

        /// <summary>
        /// Try gets the rendering color of the <paramref name="color"/> for the active theme.
        /// </summary>
        /// <param name="color"></param>
        /// <returns>Current rendering color or null</returns>
        public static Color? TryGetColor(ThemeColor color)
        {
            if (themeColorPalette.TryGetValue(color.Key, out var outColor))
            {
                return outColor;
            }

            return null;
        }

        /// <summary>
        /// Resolves to Themes/&lt;theme name&gt;/ImplicitTheme.xaml inside this assembly.
        /// </summary>
        internal static System.Uri GetThemeSourceUri(Theme t)
        {
            return new Uri($"pack://application:,,,/Ranorex.Controls.Wpf;component/Themes/{t.Name}/ImplicitTheme.xaml");
        }

        private static void SwitchToTheme(Theme theme, bool alsoActivateWinFormsTheming)
        {
            // Re-activating the current theme reloads nothing and does not notify WinForms again.
            if (activeTheme != null && activeTheme.Equals(theme))
            {
                return;
            }

            // If loading throws, activeTheme and the WinForms theme stay unchanged.
            themeColorPalette = LoadColorPalette(theme);

            if (alsoActivateWinFormsTheming)
            {
                WinFormsTheme.ActivateTheme(theme, MapToWinFormsColor(themeColorPalette));
            }

            activeTheme = theme;
        }

        private static Dictionary<string, Color> LoadColorPalette(Theme theme)
        {
            var loadedPalette = new Dictionary<string, Color>();
            // Keys must be strings, or the loop's cast throws. Only Color entries are kept;
            // brushes and other resources are skipped.
            var dict = Application.LoadComponent(new Uri($"/Ranorex.Controls.Wpf;component/Themes/{theme.Name}/Colors.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary;

            foreach (string key in dict.Keys)
            {
                var res = dict[key];

                if (res is Color)
                {
                    Color color = (Color)res;
                    loadedPalette.Add(key, color);
                }
            }

            return loadedPalette;
        }

        private static Dictionary<string, System.Drawing.Color> MapToWinFormsColor(Dictionary<string, Color> palette)
        {
            return palette.ToDictionary(kvp => kvp.Key, kvp => ToDrawingColor(kvp.Value));
        }

        private static Dictionary<string, Color> themeColorPalette;
        private static Theme activeTheme;

        /// <summary>
        /// Copies all four channels unchanged. For example, A=128, R=255, G=0, B=0 gives the same
        /// ARGB values.
        /// </summary>
        internal static System.Drawing.Color ToDrawingColor(Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }
}
