// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the kind of a type
// declaration.
namespace ICSharpCode.NRefactory.Ast
{
    public enum ClassType
    {
        Class,
        Enum,
        Interface,
        Struct,
        Delegate,
    }
}
