/*
 * Serves resources with a theme override: each lookup first tries the name suffixed with the
 * active WinForms theme's affix, and falls back to the plain name when theming is off, the affix
 * is blank, or no themed entry is found. FromStdManager rebuilds an existing manager from its base
 * name and assembly.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Ranorex.Controls.WinFormsTheme
{
    /// <summary>
    /// A ResourceManager that delivers the active theme's correct resource to a
    /// WinForms control.
    /// </summary>
    public sealed class ThemeResourceManager : ResourceManager
    {
        public ThemeResourceManager(string baseName, Assembly asm)
            : base(baseName, asm) { }

        /// <summary>
        /// Converts a classic ResourceManager into its ThemeResourceManager counterpart.
        /// </summary>
        public static ThemeResourceManager FromStdManager<TRes>(ResourceManager mgr)
        {
            // Reflection reads the source manager's MainAssembly field so the new manager loads
            // resources from the same assembly.
            var asm = (Assembly)mgr.GetType()
                .GetField("MainAssembly", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                .GetValue(mgr);

            asm = asm ?? typeof(TRes).Assembly;

            return new ThemeResourceManager(mgr.BaseName, asm);
        }

        public override object GetObject(string name) =>
            GetThemeObject(name) ?? base.GetObject(name);

        public override object GetObject(string name, CultureInfo culture) =>
            GetThemeObject(name) ?? base.GetObject(name, culture);

        private object GetThemeObject(string name)
        {
            if (WinFormsThemeManager.IsEnabled && !string.IsNullOrWhiteSpace(Libs.FormsTheme.WinFormsTheme.Active.Affix))
            {
                // For example, name "Logo" with affix "Dark" looks up "Logo_Dark".
                var themedName = name + "_" + Libs.FormsTheme.WinFormsTheme.Active.Affix;

                // The themed lookup ignores any culture argument and uses the current UI culture.
                return base.GetObject(themedName);
            }
            return null;
        }
    }
}
