// Stand-in of the IDE framework's self-printable view (ICSharpCode.SharpDevelop, not served): a view content that prints itself.
namespace ICSharpCode.SharpDevelop.Gui
{
    public interface ISelfPrintable
    {
        void Print();

        void PrintPreview();
    }
}
