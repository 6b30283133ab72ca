using System;
using System.Linq;

namespace Ranorex.Libs.FormsTheme
{
    public static class Themes
    {
        public static readonly Theme Light = new Theme(string.Empty, "Light");

        public static readonly Theme Dark = new Theme("DT", "Dark");

        public static Theme Default => Light;

        public static Theme FromNameOrDefault(string name)
        {
            return new[] { Light, Dark }.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)) ?? Default;
        }
    }
}
