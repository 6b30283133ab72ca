// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression that stands for a member (method, property or field).
namespace ICSharpCode.SharpDevelop.Dom
{
    public class MemberResolveResult : ResolveResult, IResolvedMember
    {
        public MemberResolveResult(IClass callingClass, IMember callingMember, IMember resolvedMember)
            : base(callingClass, callingMember, resolvedMember?.ReturnType)
        {
            ResolvedMember = resolvedMember;
        }

        public IMember ResolvedMember { get; }

        public override bool IsReferenceTo(IEntity entity)
        {
            var member = entity as IMember;
            return member != null && ResolvedMember != null && member.Name == ResolvedMember.Name
                && member.DeclaringType?.FullyQualifiedName == ResolvedMember.DeclaringType?.FullyQualifiedName;
        }

        public override string ToString() => "MemberResolveResult: " + ResolvedMember;
    }
}
