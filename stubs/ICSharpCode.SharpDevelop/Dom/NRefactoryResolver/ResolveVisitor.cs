// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): resolves syntax tree
// expressions with its resolver: a name is a local variable, a member of the calling class (or its base classes) or a
// class; a member access is a member (or nested class) of the class its target resolves to; a call is its method.
using System.Linq;
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.SharpDevelop.Dom.NRefactoryResolver
{
    public class ResolveVisitor
    {
        readonly NRefactoryResolver resolver;

        public ResolveVisitor(NRefactoryResolver resolver)
        {
            // The service provider argument is ignored in this stub, unlike the framework's
            // adapter, which keeps it to answer service requests.
            this.resolver = resolver;
        }

        public ResolveResult Resolve(Expression expression)
        {
            switch (expression)
            {
                case IdentifierExpression identifier:
                    return ResolveName(identifier.Identifier);
                case ThisReferenceExpression _:
                    return resolver.CallingClass == null ? null : new TypeResolveResult(resolver.CallingClass, resolver.CallingMember, resolver.CallingClass);
                // A call resolves to whatever its target resolves to, with its arguments ignored,
                // unlike the framework's resolver, which chooses among overloads by the arguments.
                case InvocationExpression invocation:
                    return Resolve(invocation.TargetObject);
                case MemberReferenceExpression access:
                    var target = Resolve(access.TargetObject);
                    var targetClass = (target as TypeResolveResult)?.ResolvedClass ?? target?.ResolvedType?.GetUnderlyingClass();
                    if (targetClass == null)
                        return null;
                    return ResolveMember(targetClass, access.MemberName);
                // Literals, casts and every other kind of expression give null in this stub,
                // unlike the framework's resolver, which resolves them.
                default:
                    return null;
            }
        }

        ResolveResult ResolveName(string name)
        {
            var local = resolver.FindLocalVariable(name);
            if (local != null)
                return new LocalResolveResult(resolver.CallingMember, name, resolver.GetVariableType(local));
            if (resolver.CallingClass != null)
            {
                var member = ResolveMember(resolver.CallingClass, name);
                if (member != null)
                    return member;
            }
            var c = resolver.FindClass(name);
            return c == null ? null : new TypeResolveResult(resolver.CallingClass, resolver.CallingMember, c);
        }

        ResolveResult ResolveMember(IClass c, string name)
        {
            var comparer = resolver.LanguageProperties.NameComparer;
            // Only the first base type that maps to a class is followed, and the first property,
            // then field, then method of the name wins, with no overload choice.
            for (var current = c; current != null; current = current.BaseTypes.Select(b => b.GetUnderlyingClass()).FirstOrDefault(b => b != null))
            {
                var compound = current.GetCompoundClass();
                IMember member = compound.Properties.FirstOrDefault(p => comparer.Equals(p.Name, name))
                    ?? (IMember)compound.Fields.FirstOrDefault(f => comparer.Equals(f.Name, name))
                    ?? compound.Methods.FirstOrDefault(m => comparer.Equals(m.Name, name));
                if (member != null)
                    return new MemberResolveResult(resolver.CallingClass, resolver.CallingMember, member);
                var inner = compound.InnerClasses.FirstOrDefault(i => comparer.Equals(i.Name, name));
                if (inner != null)
                    return new TypeResolveResult(resolver.CallingClass, resolver.CallingMember, inner);
            }
            return null;
        }
    }
}
