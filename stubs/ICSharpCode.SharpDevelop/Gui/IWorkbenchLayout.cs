// Stand-in of the IDE framework's workbench layout interface (ICSharpCode.SharpDevelop, not served): shows and hides pads.
namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchLayout
    {
        bool IsVisible(PadDescriptor padContent);

        void ActivatePad(PadDescriptor content);

        void HidePad(PadDescriptor content);
    }
}
