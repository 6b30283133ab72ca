// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): a found reference to an entity: the file, offset and length of the expression, and what it resolved to.
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop.Refactoring
{
    public class Reference
    {
        public Reference(string fileName, int offset, int length, string expression, ResolveResult resolveResult)
        {
            FileName = fileName;
            Offset = offset;
            Length = length;
            Expression = expression;
            ResolveResult = resolveResult;
        }

        public string FileName { get; }

        public int Offset { get; }

        public int Length { get; }

        public string Expression { get; }

        public ResolveResult ResolveResult { get; }

        public override string ToString() => FileName + "@" + Offset + ": " + Expression;
    }
}
