// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the kind of a class.
namespace ICSharpCode.SharpDevelop.Dom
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
