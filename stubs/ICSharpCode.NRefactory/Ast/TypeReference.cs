// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a type as written in a declaration.
namespace ICSharpCode.NRefactory.Ast
{
    public class TypeReference
    {
        public TypeReference(string type)
        {
            Type = type;
        }

        public string Type { get; }

        public override string ToString() => Type;
    }
}
