// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): what an expression stands for: its type, and the class and member it was resolved in.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class ResolveResult
    {
        public ResolveResult(IClass callingClass, IMember callingMember, IReturnType resolvedType)
        {
            CallingClass = callingClass;
            CallingMember = callingMember;
            ResolvedType = resolvedType;
        }

        public IClass CallingClass { get; }

        public IMember CallingMember { get; }

        public IReturnType ResolvedType { get; }

        public virtual bool IsValid => true;

        public virtual bool IsReferenceTo(IEntity entity) => false;

        public override string ToString() => GetType().Name + ": " + ResolvedType;
    }
}
