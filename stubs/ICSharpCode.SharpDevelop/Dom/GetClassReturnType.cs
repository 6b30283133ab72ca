// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the type of a class known by its full name, looked up in the project content when asked for.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class GetClassReturnType : IReturnType
    {
        readonly IProjectContent content;
        readonly int typeParameterCount;

        public GetClassReturnType(IProjectContent content, string fullName, int typeParameterCount)
        {
            this.content = content;
            FullyQualifiedName = fullName;
            this.typeParameterCount = typeParameterCount;
        }

        public string Name => FullyQualifiedName.Substring(FullyQualifiedName.LastIndexOf('.') + 1);

        public string FullyQualifiedName { get; }

        public string DotNetName => GetUnderlyingClass()?.DotNetName ?? FullyQualifiedName;

        public IClass GetUnderlyingClass() => content?.GetClass(FullyQualifiedName, typeParameterCount);

        public bool IsConstructedReturnType => false;

        public ConstructedReturnType CastToConstructedReturnType() => null;

        public override string ToString() => FullyQualifiedName;
    }
}
