// Stand-in for AvalonEdit's CSharpIndentationStrategy (AvalonEdit is not served): indents each line of C# code by the depth of the
// braces and parentheses open before it (a closing brace at the line start closes first); text in strings,
// characters and comments does not count, nor do lines inside a block comment or a verbatim string.
using System.Text;

namespace ICSharpCode.AvalonEdit.Indentation.CSharp
{
    public class CSharpIndentationStrategy
    {
        readonly TextEditorOptions options;

        public CSharpIndentationStrategy(TextEditorOptions options)
        {
            this.options = options;
        }

        public void Indent(IDocumentAccessor document, bool keepEmptyLines)
        {
            var depth = 0;
            var inBlockComment = false;
            var inVerbatim = false;
            while (document.MoveNext())
            {
                var line = document.Text;
                var trimmed = line.Trim();
                if (!inBlockComment && !inVerbatim && !document.IsReadOnly)
                {
                    var lineDepth = depth;
                    if (trimmed.StartsWith("}") || trimmed.StartsWith(")"))
                        lineDepth--;
                    if (trimmed.StartsWith("#"))
                        lineDepth = 0;
                    if (trimmed.Length > 0 || !keepEmptyLines)
                        document.Text = trimmed.Length == 0 ? string.Empty : Repeat(System.Math.Max(0, lineDepth)) + trimmed;
                }
                depth += Count(line, ref inBlockComment, ref inVerbatim);
            }
        }

        string Repeat(int count)
        {
            var text = new StringBuilder();
            for (var i = 0; i < count; i++)
                text.Append(options.IndentationString);
            return text.ToString();
        }

        static int Count(string line, ref bool inBlockComment, ref bool inVerbatim)
        {
            var change = 0;
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                var next = i + 1 < line.Length ? line[i + 1] : '\0';
                if (inBlockComment)
                {
                    if (c == '*' && next == '/') { inBlockComment = false; i++; }
                    continue;
                }
                if (inVerbatim)
                {
                    if (c == '"' && next == '"') i++;
                    else if (c == '"') inVerbatim = false;
                    continue;
                }
                if (c == '/' && next == '/') break;
                if (c == '/' && next == '*') { inBlockComment = true; i++; continue; }
                if (c == '@' && next == '"') { inVerbatim = true; i++; continue; }
                if (c == '"' || c == '\'')
                {
                    for (i++; i < line.Length && line[i] != c; i++)
                    {
                        if (line[i] == '\\') i++;
                    }
                    continue;
                }
                if (c == '{' || c == '(') change++;
                if (c == '}' || c == ')') change--;
            }
            return change;
        }
    }
}
