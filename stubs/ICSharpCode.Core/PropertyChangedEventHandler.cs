// Stand-in of the IDE host's property-change handler type (ICSharpCode.Core, the IDE framework the add-ins plug into;
// no registry serves it).
namespace ICSharpCode.Core
{
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
