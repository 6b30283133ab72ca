namespace Ranorex.Libs.FormsTheme
{
    /// <summary>
    /// A rendering theme: its name (folder of the theme resources) and the affix of its themed resource keys.
    /// </summary>
    public class Theme
    {
        public Theme(string affix, string name)
        {
            Affix = affix;
            Name = name;
        }

        public string Affix { get; }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
