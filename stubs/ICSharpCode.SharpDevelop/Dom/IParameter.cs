// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a parameter of a method.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IParameter
    {
        string Name { get; }

        IReturnType ReturnType { get; }

        bool IsOut { get; }

        bool IsRef { get; }
    }
}
