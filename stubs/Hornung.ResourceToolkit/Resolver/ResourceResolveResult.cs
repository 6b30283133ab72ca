// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): a resolved expression that stands for a resource key of a resource set.
using ICSharpCode.SharpDevelop.Dom;

namespace Hornung.ResourceToolkit.Resolver
{
    public class ResourceResolveResult : ResolveResult
    {
        public ResourceResolveResult(IClass callingClass, IMember callingMember, IReturnType resolvedType, ResourceSetReference resourceSetReference, string key)
            : base(callingClass, callingMember, resolvedType)
        {
            ResourceSetReference = resourceSetReference;
            Key = key;
        }

        public ResourceSetReference ResourceSetReference { get; }

        public string Key { get; }
    }
}
