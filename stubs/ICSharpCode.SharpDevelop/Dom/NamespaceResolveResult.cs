// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression that stands for a namespace.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class NamespaceResolveResult : ResolveResult
    {
        public NamespaceResolveResult(IClass callingClass, IMember callingMember, string name) : base(callingClass, callingMember, null)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
