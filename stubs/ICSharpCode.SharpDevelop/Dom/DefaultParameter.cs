// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a parameter read from a parsed file.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultParameter : IParameter
    {
        public DefaultParameter(string name, IReturnType returnType)
        {
            Name = name;
            ReturnType = returnType;
        }

        public string Name { get; }

        public IReturnType ReturnType { get; }

        public bool IsOut { get; set; }

        public bool IsRef { get; set; }
    }
}
