// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a type as written in the code, and the class it names where the project has it.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IReturnType
    {
        string Name { get; }

        string FullyQualifiedName { get; }

        string DotNetName { get; }

        IClass GetUnderlyingClass();

        bool IsConstructedReturnType { get; }

        ConstructedReturnType CastToConstructedReturnType();
    }
}
