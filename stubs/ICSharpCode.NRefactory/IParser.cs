// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a parser of one source text.
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory
{
    public interface IParser
    {
        CompilationUnit CompilationUnit { get; }

        int ErrorCount { get; }

        void Parse();

        /// <summary>Reads the text as one expression; null when it is none.</summary>
        Expression ParseExpression();
    }
}
