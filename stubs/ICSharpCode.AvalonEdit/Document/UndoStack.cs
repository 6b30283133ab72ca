// Stand-in for AvalonEdit's UndoStack (AvalonEdit is not served): the stand-in keeps no undo
// history, so only the size limit is held.
namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class UndoStack
    {
        public int SizeLimit { get; set; } = int.MaxValue;
    }
}
