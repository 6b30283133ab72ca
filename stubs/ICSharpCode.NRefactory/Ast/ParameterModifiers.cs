// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): how a parameter is passed.
namespace ICSharpCode.NRefactory.Ast
{
    [System.Flags]
    public enum ParameterModifiers
    {
        Out = 1,
        Ref = 2,
    }
}
