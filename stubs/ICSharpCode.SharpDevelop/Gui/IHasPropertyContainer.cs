// Stand-in of the IDE framework's property-grid provider (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IHasPropertyContainer
    {
        PropertyContainer PropertyContainer { get; }
    }
}
