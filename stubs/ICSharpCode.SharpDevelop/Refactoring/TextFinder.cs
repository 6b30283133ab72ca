// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): finds a name as a whole word in a text.
namespace ICSharpCode.SharpDevelop.Refactoring
{
    public class TextFinder
    {
        readonly string searchedText;
        readonly bool caseInsensitive;

        public TextFinder(string searchedText, bool caseInsensitive = false)
        {
            this.searchedText = caseInsensitive ? searchedText.ToLowerInvariant() : searchedText;
            this.caseInsensitive = caseInsensitive;
        }

        public virtual string PrepareInputText(string inputText) => caseInsensitive ? inputText.ToLowerInvariant() : inputText;

        public virtual TextFinderMatch Find(string inputText, int startPosition)
        {
            for (var position = inputText.IndexOf(searchedText, System.Math.Max(0, startPosition), System.StringComparison.Ordinal);
                 position >= 0;
                 position = inputText.IndexOf(searchedText, position + 1, System.StringComparison.Ordinal))
            {
                var end = position + searchedText.Length;
                if ((position == 0 || !IsName(inputText[position - 1])) && (end == inputText.Length || !IsName(inputText[end])))
                    return new TextFinderMatch(position, searchedText.Length);
            }
            return TextFinderMatch.Empty;
        }

        static bool IsName(char c) => char.IsLetterOrDigit(c) || c == '_';
    }
}
