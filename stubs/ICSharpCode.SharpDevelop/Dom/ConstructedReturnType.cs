// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a generic type with its type arguments, as written in the code (List<string>).
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class ConstructedReturnType : IReturnType
    {
        public ConstructedReturnType(IReturnType unboundType, IList<IReturnType> typeArguments)
        {
            UnboundType = unboundType;
            TypeArguments = typeArguments;
        }

        public IReturnType UnboundType { get; }

        public IList<IReturnType> TypeArguments { get; }

        public string Name => UnboundType.Name;

        public string FullyQualifiedName => UnboundType.FullyQualifiedName;

        public string DotNetName => UnboundType.DotNetName + "{" + string.Join(",", TypeArguments.Select(t => t.DotNetName)) + "}";

        public IClass GetUnderlyingClass() => UnboundType.GetUnderlyingClass();

        public bool IsConstructedReturnType => true;

        public ConstructedReturnType CastToConstructedReturnType() => this;

        public override string ToString() => FullyQualifiedName + "<" + string.Join(",", TypeArguments) + ">";
    }
}
