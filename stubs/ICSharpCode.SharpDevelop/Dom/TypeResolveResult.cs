// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression that stands for a class.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class TypeResolveResult : ResolveResult
    {
        public TypeResolveResult(IClass callingClass, IMember callingMember, IClass resolvedClass)
            : base(callingClass, callingMember, resolvedClass == null ? null : new ClassReturnType(resolvedClass))
        {
            ResolvedClass = resolvedClass;
        }

        public IClass ResolvedClass { get; }

        public override bool IsReferenceTo(IEntity entity)
        {
            return entity is IClass c && ResolvedClass != null && c.FullyQualifiedName == ResolvedClass.FullyQualifiedName;
        }
    }
}
