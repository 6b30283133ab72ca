// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a class of a referenced assembly, read from its type.
using System;
using System.Reflection;

namespace ICSharpCode.SharpDevelop.Dom.ReflectionLayer
{
    public class ReflectionClass : DefaultClass
    {
        /// <summary>
        /// Unlike the framework's reflection class, this stub reads no fields, events, constructors
        /// or base types, so lookup never reaches members a reflected class inherits.
        /// </summary>
        public ReflectionClass(ICompilationUnit compilationUnit, IClass declaringType, Type type)
            : base(compilationUnit, declaringType, type.Namespace, type.Name)
        {
            IsPublic = type.IsPublic || type.IsNestedPublic;
            ClassType = type.IsEnum ? ClassType.Enum : type.IsInterface ? ClassType.Interface : type.IsValueType ? ClassType.Struct
                : type.BaseType?.FullName == "System.MulticastDelegate" ? ClassType.Delegate : ClassType.Class;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            foreach (var method in type.GetMethods(flags))
            {
                if (!method.IsSpecialName)
                    Methods.Add(new ReflectionMethod(this, method));
            }
            foreach (var property in type.GetProperties(flags))
                Properties.Add(new DefaultProperty(this, property.Name) { IsPublic = true, ReturnType = new DefaultReturnType(property.PropertyType.FullName ?? property.PropertyType.Name, null, null) });
            foreach (var nested in type.GetNestedTypes(BindingFlags.Public))
                InnerClasses.Add(new ReflectionClass(compilationUnit, this, nested));
        }
    }
}
