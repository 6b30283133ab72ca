namespace Ranorex.Libs.FormsTheme
{
    /// <summary>
    /// A color of the theme palette, named by its key in the theme's color resources.
    /// </summary>
    public class ThemeColor
    {
        public ThemeColor(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
