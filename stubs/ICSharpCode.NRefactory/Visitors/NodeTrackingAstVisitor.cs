// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a visitor told when it enters and leaves each node.
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory.Visitors
{
    /// <summary>
    /// Wraps only the 17 node types of this stub's visitor in BeginVisit and EndVisit calls; the
    /// library's class does this for each of its node types, so other nodes reach neither hook
    /// here.
    /// </summary>
    public abstract class NodeTrackingAstVisitor : AbstractAstVisitor
    {
        protected virtual void BeginVisit(INode node)
        {
        }

        protected virtual void EndVisit(INode node)
        {
        }

        public sealed override object VisitCompilationUnit(CompilationUnit compilationUnit, object data)
        {
            BeginVisit(compilationUnit);
            var result = TrackedVisitCompilationUnit(compilationUnit, data);
            EndVisit(compilationUnit);
            return result;
        }

        public virtual object TrackedVisitCompilationUnit(CompilationUnit compilationUnit, object data) => base.VisitCompilationUnit(compilationUnit, data);

        public sealed override object VisitNamespaceDeclaration(NamespaceDeclaration namespaceDeclaration, object data)
        {
            BeginVisit(namespaceDeclaration);
            var result = TrackedVisitNamespaceDeclaration(namespaceDeclaration, data);
            EndVisit(namespaceDeclaration);
            return result;
        }

        public virtual object TrackedVisitNamespaceDeclaration(NamespaceDeclaration namespaceDeclaration, object data) => base.VisitNamespaceDeclaration(namespaceDeclaration, data);

        public sealed override object VisitUsingDeclaration(UsingDeclaration usingDeclaration, object data)
        {
            BeginVisit(usingDeclaration);
            var result = TrackedVisitUsingDeclaration(usingDeclaration, data);
            EndVisit(usingDeclaration);
            return result;
        }

        public virtual object TrackedVisitUsingDeclaration(UsingDeclaration usingDeclaration, object data) => base.VisitUsingDeclaration(usingDeclaration, data);

        public sealed override object VisitTypeDeclaration(TypeDeclaration typeDeclaration, object data)
        {
            BeginVisit(typeDeclaration);
            var result = TrackedVisitTypeDeclaration(typeDeclaration, data);
            EndVisit(typeDeclaration);
            return result;
        }

        public virtual object TrackedVisitTypeDeclaration(TypeDeclaration typeDeclaration, object data) => base.VisitTypeDeclaration(typeDeclaration, data);

        public sealed override object VisitMethodDeclaration(MethodDeclaration methodDeclaration, object data)
        {
            BeginVisit(methodDeclaration);
            var result = TrackedVisitMethodDeclaration(methodDeclaration, data);
            EndVisit(methodDeclaration);
            return result;
        }

        public virtual object TrackedVisitMethodDeclaration(MethodDeclaration methodDeclaration, object data) => base.VisitMethodDeclaration(methodDeclaration, data);

        public sealed override object VisitConstructorDeclaration(ConstructorDeclaration constructorDeclaration, object data)
        {
            BeginVisit(constructorDeclaration);
            var result = TrackedVisitConstructorDeclaration(constructorDeclaration, data);
            EndVisit(constructorDeclaration);
            return result;
        }

        public virtual object TrackedVisitConstructorDeclaration(ConstructorDeclaration constructorDeclaration, object data) => base.VisitConstructorDeclaration(constructorDeclaration, data);

        public sealed override object VisitPropertyDeclaration(PropertyDeclaration propertyDeclaration, object data)
        {
            BeginVisit(propertyDeclaration);
            var result = TrackedVisitPropertyDeclaration(propertyDeclaration, data);
            EndVisit(propertyDeclaration);
            return result;
        }

        public virtual object TrackedVisitPropertyDeclaration(PropertyDeclaration propertyDeclaration, object data) => base.VisitPropertyDeclaration(propertyDeclaration, data);

        public sealed override object VisitFieldDeclaration(FieldDeclaration fieldDeclaration, object data)
        {
            BeginVisit(fieldDeclaration);
            var result = TrackedVisitFieldDeclaration(fieldDeclaration, data);
            EndVisit(fieldDeclaration);
            return result;
        }

        public virtual object TrackedVisitFieldDeclaration(FieldDeclaration fieldDeclaration, object data) => base.VisitFieldDeclaration(fieldDeclaration, data);

        public sealed override object VisitBlockStatement(BlockStatement blockStatement, object data)
        {
            BeginVisit(blockStatement);
            var result = TrackedVisitBlockStatement(blockStatement, data);
            EndVisit(blockStatement);
            return result;
        }

        public virtual object TrackedVisitBlockStatement(BlockStatement blockStatement, object data) => base.VisitBlockStatement(blockStatement, data);

        public sealed override object VisitLocalVariableDeclaration(LocalVariableDeclaration localVariableDeclaration, object data)
        {
            BeginVisit(localVariableDeclaration);
            var result = TrackedVisitLocalVariableDeclaration(localVariableDeclaration, data);
            EndVisit(localVariableDeclaration);
            return result;
        }

        public virtual object TrackedVisitLocalVariableDeclaration(LocalVariableDeclaration localVariableDeclaration, object data) => base.VisitLocalVariableDeclaration(localVariableDeclaration, data);

        public sealed override object VisitMemberReferenceExpression(MemberReferenceExpression memberReferenceExpression, object data)
        {
            BeginVisit(memberReferenceExpression);
            var result = TrackedVisitMemberReferenceExpression(memberReferenceExpression, data);
            EndVisit(memberReferenceExpression);
            return result;
        }

        public virtual object TrackedVisitMemberReferenceExpression(MemberReferenceExpression memberReferenceExpression, object data) => base.VisitMemberReferenceExpression(memberReferenceExpression, data);

        public sealed override object VisitInvocationExpression(InvocationExpression invocationExpression, object data)
        {
            BeginVisit(invocationExpression);
            var result = TrackedVisitInvocationExpression(invocationExpression, data);
            EndVisit(invocationExpression);
            return result;
        }

        public virtual object TrackedVisitInvocationExpression(InvocationExpression invocationExpression, object data) => base.VisitInvocationExpression(invocationExpression, data);

        public sealed override object VisitIdentifierExpression(IdentifierExpression identifierExpression, object data)
        {
            BeginVisit(identifierExpression);
            var result = TrackedVisitIdentifierExpression(identifierExpression, data);
            EndVisit(identifierExpression);
            return result;
        }

        public virtual object TrackedVisitIdentifierExpression(IdentifierExpression identifierExpression, object data) => base.VisitIdentifierExpression(identifierExpression, data);

        public sealed override object VisitPrimitiveExpression(PrimitiveExpression primitiveExpression, object data)
        {
            BeginVisit(primitiveExpression);
            var result = TrackedVisitPrimitiveExpression(primitiveExpression, data);
            EndVisit(primitiveExpression);
            return result;
        }

        public virtual object TrackedVisitPrimitiveExpression(PrimitiveExpression primitiveExpression, object data) => base.VisitPrimitiveExpression(primitiveExpression, data);

        public sealed override object VisitThisReferenceExpression(ThisReferenceExpression thisReferenceExpression, object data)
        {
            BeginVisit(thisReferenceExpression);
            var result = TrackedVisitThisReferenceExpression(thisReferenceExpression, data);
            EndVisit(thisReferenceExpression);
            return result;
        }

        public virtual object TrackedVisitThisReferenceExpression(ThisReferenceExpression thisReferenceExpression, object data) => base.VisitThisReferenceExpression(thisReferenceExpression, data);

        public sealed override object VisitParameterDeclarationExpression(ParameterDeclarationExpression parameterDeclarationExpression, object data)
        {
            BeginVisit(parameterDeclarationExpression);
            var result = TrackedVisitParameterDeclarationExpression(parameterDeclarationExpression, data);
            EndVisit(parameterDeclarationExpression);
            return result;
        }

        public virtual object TrackedVisitParameterDeclarationExpression(ParameterDeclarationExpression parameterDeclarationExpression, object data) => base.VisitParameterDeclarationExpression(parameterDeclarationExpression, data);

        public sealed override object VisitAttribute(Attribute attribute, object data)
        {
            BeginVisit(attribute);
            var result = TrackedVisitAttribute(attribute, data);
            EndVisit(attribute);
            return result;
        }

        public virtual object TrackedVisitAttribute(Attribute attribute, object data) => base.VisitAttribute(attribute, data);
    }
}
