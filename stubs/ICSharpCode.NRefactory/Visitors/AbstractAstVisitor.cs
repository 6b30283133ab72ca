// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a visitor that walks every child of each node.
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory.Visitors
{
    /// <summary>
    /// Overrides only the 17 node types this stub's IAstVisitor declares, each by handing the
    /// node's children back to this visitor; the library's class has a walking method for each of
    /// its node types, so nodes of other kinds get no method of their own here.
    /// </summary>
    public abstract class AbstractAstVisitor : IAstVisitor
    {
        public virtual object VisitCompilationUnit(CompilationUnit compilationUnit, object data) => compilationUnit.AcceptChildren(this, data);

        public virtual object VisitNamespaceDeclaration(NamespaceDeclaration namespaceDeclaration, object data) => namespaceDeclaration.AcceptChildren(this, data);

        public virtual object VisitUsingDeclaration(UsingDeclaration usingDeclaration, object data) => usingDeclaration.AcceptChildren(this, data);

        public virtual object VisitTypeDeclaration(TypeDeclaration typeDeclaration, object data) => typeDeclaration.AcceptChildren(this, data);

        public virtual object VisitMethodDeclaration(MethodDeclaration methodDeclaration, object data) => methodDeclaration.AcceptChildren(this, data);

        public virtual object VisitConstructorDeclaration(ConstructorDeclaration constructorDeclaration, object data) => constructorDeclaration.AcceptChildren(this, data);

        public virtual object VisitPropertyDeclaration(PropertyDeclaration propertyDeclaration, object data) => propertyDeclaration.AcceptChildren(this, data);

        public virtual object VisitFieldDeclaration(FieldDeclaration fieldDeclaration, object data) => fieldDeclaration.AcceptChildren(this, data);

        public virtual object VisitBlockStatement(BlockStatement blockStatement, object data) => blockStatement.AcceptChildren(this, data);

        public virtual object VisitLocalVariableDeclaration(LocalVariableDeclaration localVariableDeclaration, object data) => localVariableDeclaration.AcceptChildren(this, data);

        public virtual object VisitMemberReferenceExpression(MemberReferenceExpression memberReferenceExpression, object data) => memberReferenceExpression.AcceptChildren(this, data);

        public virtual object VisitInvocationExpression(InvocationExpression invocationExpression, object data) => invocationExpression.AcceptChildren(this, data);

        public virtual object VisitIdentifierExpression(IdentifierExpression identifierExpression, object data) => identifierExpression.AcceptChildren(this, data);

        public virtual object VisitPrimitiveExpression(PrimitiveExpression primitiveExpression, object data) => primitiveExpression.AcceptChildren(this, data);

        public virtual object VisitThisReferenceExpression(ThisReferenceExpression thisReferenceExpression, object data) => thisReferenceExpression.AcceptChildren(this, data);

        public virtual object VisitParameterDeclarationExpression(ParameterDeclarationExpression parameterDeclarationExpression, object data) => parameterDeclarationExpression.AcceptChildren(this, data);

        public virtual object VisitAttribute(Attribute attribute, object data) => attribute.AcceptChildren(this, data);
    }
}
