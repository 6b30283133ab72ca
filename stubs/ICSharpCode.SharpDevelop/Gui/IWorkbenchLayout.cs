// Stand-in of the IDE framework's workbench layout (ICSharpCode.SharpDevelop, not served): which pads are shown.
namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchLayout
    {
        bool IsVisible(PadDescriptor padContent);
        void ShowPad(PadDescriptor content);
        void ActivatePad(PadDescriptor content);
        void ActivatePad(string fullyQualifiedTypeName);
        void HidePad(PadDescriptor content);
    }
}
