// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a method of a class of a referenced assembly.
using System.Reflection;

namespace ICSharpCode.SharpDevelop.Dom.ReflectionLayer
{
    public class ReflectionMethod : DefaultMethod
    {
        public ReflectionMethod(IClass declaringType, MethodInfo method) : base(declaringType, method.Name)
        {
            IsPublic = method.IsPublic;
            IsStatic = method.IsStatic;
            ReturnType = new DefaultReturnType(method.ReturnType.FullName ?? method.ReturnType.Name, null, null);
            foreach (var parameter in method.GetParameters())
                Parameters.Add(new DefaultParameter(parameter.Name, new DefaultReturnType(parameter.ParameterType.FullName ?? parameter.ParameterType.Name, null, null))
                {
                    IsOut = parameter.IsOut,
                    IsRef = parameter.ParameterType.IsByRef && !parameter.IsOut,
                });
        }
    }
}
