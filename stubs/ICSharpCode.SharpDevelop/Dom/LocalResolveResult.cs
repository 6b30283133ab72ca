// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression that stands for a local variable or parameter of a member.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class LocalResolveResult : ResolveResult
    {
        public LocalResolveResult(IMember callingMember, IParameter parameter)
            : this(callingMember, parameter.Name, parameter.ReturnType)
        {
        }

        public LocalResolveResult(IMember callingMember, string variableName, IReturnType variableType)
            : base(callingMember?.DeclaringType, callingMember, variableType)
        {
            VariableName = variableName;
        }

        public string VariableName { get; }
    }
}
