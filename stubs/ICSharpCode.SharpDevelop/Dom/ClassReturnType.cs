// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the type of a known class.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class ClassReturnType : IReturnType
    {
        readonly IClass c;

        public ClassReturnType(IClass c)
        {
            this.c = c;
        }

        public string Name => c.Name;

        public string FullyQualifiedName => c.FullyQualifiedName;

        public string DotNetName => c.DotNetName;

        public IClass GetUnderlyingClass() => c;

        public bool IsConstructedReturnType => false;

        public ConstructedReturnType CastToConstructedReturnType() => null;

        public override string ToString() => FullyQualifiedName;
    }
}
