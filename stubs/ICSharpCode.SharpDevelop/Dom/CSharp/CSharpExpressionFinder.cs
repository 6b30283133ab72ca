// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): finds the C# member access chain at a text offset: the
// names joined by dots (with the arguments of calls) left of the offset, and for the full expression also the rest of
// the name under the offset and the arguments of a call that follows it.
namespace ICSharpCode.SharpDevelop.Dom.CSharp
{
    public class CSharpExpressionFinder : IExpressionFinder
    {
        public ExpressionResult FindFullExpression(string text, int offset) => Find(text, offset, true);

        static bool IsName(char c) => char.IsLetterOrDigit(c) || c == '_';

        static ExpressionResult Find(string text, int offset, bool full)
        {
            if (text == null || offset < 0 || offset > text.Length)
                return new ExpressionResult(null);
            var start = offset;
            while (start > 0)
            {
                var c = text[start - 1];
                if (IsName(c) || c == '.')
                {
                    start--;
                }
                else if (c == ')' || c == ']')
                {
                    var open = c == ')' ? '(' : '[';
                    var depth = 0;
                    var i = start - 1;
                    for (; i >= 0; i--)
                    {
                        if (text[i] == c) depth++;
                        else if (text[i] == open && --depth == 0) break;
                    }
                    if (i <= 0)
                        break;
                    start = i;
                }
                else
                {
                    break;
                }
            }
            var end = offset;
            if (full)
            {
                while (end < text.Length && IsName(text[end]))
                    end++;
                if (end < text.Length && text[end] == '(')
                {
                    var depth = 0;
                    for (var i = end; i < text.Length; i++)
                    {
                        if (text[i] == '(') depth++;
                        else if (text[i] == ')' && --depth == 0) { end = i + 1; break; }
                    }
                }
            }
            var expression = text.Substring(start, end - start).Trim('.');
            if (expression.Length == 0 || !IsName(expression[0]))
                return new ExpressionResult(null);
            var line = 1;
            var lineStart = 0;
            for (var i = 0; i < start; i++)
            {
                if (text[i] == '\n') { line++; lineStart = i + 1; }
            }
            return new ExpressionResult(expression, new DomRegion(line, start - lineStart + 1), ExpressionContext.Default);
        }
    }
}
