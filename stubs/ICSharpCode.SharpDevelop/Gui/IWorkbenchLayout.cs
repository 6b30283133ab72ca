// Stand-in of the IDE framework's workbench layout (ICSharpCode.SharpDevelop, not served): which pads are shown.
namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchLayout
    {
        bool IsVisible(PadDescriptor padContent);
        bool IsActivated(PadDescriptor content);
        void ActivatePad(PadDescriptor content);
        void HidePad(PadDescriptor content);
    }
}
