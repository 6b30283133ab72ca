using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ranorex.Libs.FormsTheme
{
    /// <summary>
    /// The theme and color palette WinForms controls are painted with; enabled once a theme is activated.
    /// </summary>
    public static class WinFormsTheme
    {
        private static Dictionary<string, Color> palette = new Dictionary<string, Color>();

        public static event EventHandler ThemeActivated;

        public static Theme Active { get; private set; }

        public static bool IsEnabled => Active != null;

        public static void ActivateTheme(Theme theme, Dictionary<string, Color> colorPalette)
        {
            palette = colorPalette;
            Active = theme;
            ThemeActivated?.Invoke(null, EventArgs.Empty);
        }

        public static Color? Get(string key)
        {
            return palette.TryGetValue(key, out var color) ? color : (Color?)null;
        }
    }
}
