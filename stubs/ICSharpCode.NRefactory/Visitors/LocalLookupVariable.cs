// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a local variable or parameter and the part of the code where it is visible.
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory.Visitors
{
    public class LocalLookupVariable
    {
        public LocalLookupVariable(string name, TypeReference typeRef, Location startPos, Location endPos)
        {
            Name = name;
            TypeRef = typeRef;
            StartPos = startPos;
            EndPos = endPos;
        }

        public string Name { get; }

        public TypeReference TypeRef { get; }

        public Location StartPos { get; }

        public Location EndPos { get; }
    }
}
