// Stand-in for AvalonEdit's TextEditorOptions (AvalonEdit is not served): the indentation settings of an editor.
namespace ICSharpCode.AvalonEdit
{
    public class TextEditorOptions
    {
        public TextEditorOptions()
        {
        }

        public TextEditorOptions(TextEditorOptions options)
        {
            IndentationSize = options.IndentationSize;
            ConvertTabsToSpaces = options.ConvertTabsToSpaces;
        }

        public int IndentationSize { get; set; } = 4;

        public bool ConvertTabsToSpaces { get; set; }

        public string IndentationString => ConvertTabsToSpaces ? new string(' ', IndentationSize) : "\t";
    }
}
