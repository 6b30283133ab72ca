// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a name offered for completion (a class or member).
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface ICompletionEntry
    {
        string Name { get; }
    }
}
