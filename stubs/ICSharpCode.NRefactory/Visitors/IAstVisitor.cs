// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a visitor of the syntax tree, one method a node type.
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory.Visitors
{
    /// <summary>
    /// Declares methods for only 17 node types; the library's interface has one for each of its
    /// many node types.
    /// </summary>
    public interface IAstVisitor
    {
        object VisitCompilationUnit(CompilationUnit compilationUnit, object data);

        object VisitNamespaceDeclaration(NamespaceDeclaration namespaceDeclaration, object data);

        object VisitUsingDeclaration(UsingDeclaration usingDeclaration, object data);

        object VisitTypeDeclaration(TypeDeclaration typeDeclaration, object data);

        object VisitMethodDeclaration(MethodDeclaration methodDeclaration, object data);

        object VisitConstructorDeclaration(ConstructorDeclaration constructorDeclaration, object data);

        object VisitPropertyDeclaration(PropertyDeclaration propertyDeclaration, object data);

        object VisitFieldDeclaration(FieldDeclaration fieldDeclaration, object data);

        object VisitBlockStatement(BlockStatement blockStatement, object data);

        object VisitLocalVariableDeclaration(LocalVariableDeclaration localVariableDeclaration, object data);

        object VisitMemberReferenceExpression(MemberReferenceExpression memberReferenceExpression, object data);

        object VisitInvocationExpression(InvocationExpression invocationExpression, object data);

        object VisitIdentifierExpression(IdentifierExpression identifierExpression, object data);

        object VisitPrimitiveExpression(PrimitiveExpression primitiveExpression, object data);

        object VisitThisReferenceExpression(ThisReferenceExpression thisReferenceExpression, object data);

        object VisitParameterDeclarationExpression(ParameterDeclarationExpression parameterDeclarationExpression, object data);

        object VisitAttribute(Attribute attribute, object data);
    }
}
