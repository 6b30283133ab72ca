/*
 * Empty marker type whose shared Default instance is sent to observers as a bare signal that
 * settings changed.
 */
namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public sealed class ConfigChange
    {
        public ConfigChange() { }
        public static readonly ConfigChange Default = new ConfigChange();
    }
}
