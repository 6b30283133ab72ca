// Stand-in of the IDE framework's property-grid container (ICSharpCode.SharpDevelop, not served): the object a view
// shows in the properties pad.
namespace ICSharpCode.SharpDevelop.Gui
{
    public class PropertyContainer
    {
        public object[] SelectedObjects { get; set; }
    }
}
