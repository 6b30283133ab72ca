// Stand-in of the IDE's VB language binding (ICSharpCode.VBNetBinding, not served): indents each line of VB code by
// the blocks open before it (Namespace, Class, Module, Sub, Function, Property, If ... Then, For, While, Do, Select,
// Try, With, Using; End and Next, Loop, Wend close; Else, Case, Catch and Finally stand one level out).
using System;
using System.Text.RegularExpressions;
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.VBNetBinding
{
    public class VBNetFormattingStrategy : IFormattingStrategy
    {
        static readonly Regex Opens = new Regex(@"^((Public|Private|Friend|Protected|Shared|Overrides|Overridable|MustOverride|NotInheritable|Partial|ReadOnly|Async)\s+)*(Namespace|Class|Module|Structure|Interface|Enum|Sub|Function|Property|Get|Set|For|While|Do|Select|Try|With|Using|SyncLock)\b|^If\b.*\bThen\s*$|^#Region\b", RegexOptions.IgnoreCase);
        static readonly Regex Closes = new Regex(@"^(End\b|Next\b|Loop\b|Wend\b|#End Region\b)", RegexOptions.IgnoreCase);
        static readonly Regex Middles = new Regex(@"^(Else|ElseIf|Case|Catch|Finally)\b", RegexOptions.IgnoreCase);

        public void IndentDocument(IDocument document) => IndentLines(document, 1, document.LineCount);

        public void IndentLines(ITextEditor editor, int beginLine, int endLine) => IndentLines(editor.Document, beginLine, endLine);

        /// <summary>Lines before <paramref name="beginLine"/> count for the depth but are not changed.</summary>
        static void IndentLines(IDocument document, int beginLine, int endLine)
        {
            var depth = 0;
            for (var number = 1; number <= Math.Min(endLine, document.LineCount); number++)
            {
                var line = document.GetLine(number);
                var trimmed = line.Text.Trim();
                var code = trimmed.Split('\'')[0].Trim();
                var isMustOverride = Regex.IsMatch(code, @"\bMustOverride\b", RegexOptions.IgnoreCase) || (code.Contains("(") && Regex.IsMatch(code, @"^Declare\b", RegexOptions.IgnoreCase));
                if (Closes.IsMatch(code))
                    depth = Math.Max(0, depth - 1);
                var lineDepth = Middles.IsMatch(code) ? Math.Max(0, depth - 1) : depth;
                var indented = trimmed.Length == 0 ? string.Empty : new string('\t', lineDepth) + trimmed;
                if (indented != line.Text && number >= beginLine)
                    document.Replace(line.Offset, line.Length, indented);
                if (Opens.IsMatch(code) && !isMustOverride && !Regex.IsMatch(code, @"^(Exit|Continue)\b", RegexOptions.IgnoreCase)
                    && !(Regex.IsMatch(code, @"^(Get|Set)\b", RegexOptions.IgnoreCase) && code.Contains(" ")) && !code.Contains("=>"))
                    depth++;
            }
        }
    }
}
