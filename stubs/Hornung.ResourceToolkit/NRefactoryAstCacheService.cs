// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): parses code files and expressions with the parser library and resolves expressions in them.
using System.IO;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;

namespace Hornung.ResourceToolkit
{
    public static class NRefactoryAstCacheService
    {
        public static CompilationUnit GetFullAst(SupportedLanguage language, string fileName, string fileContent)
        {
            if (language != SupportedLanguage.CSharp)
                return null;
            var parser = ParserFactory.CreateParser(language, new StringReader(fileContent ?? string.Empty));
            parser.Parse();
            return parser.CompilationUnit;
        }

        public static Expression ParseExpression(string fileName, string expression, int caretLine, int caretColumn)
        {
            if (ParserFactory.GetSupportedLanguage(fileName) != SupportedLanguage.CSharp || expression == null)
                return null;
            return ParserFactory.CreateParser(SupportedLanguage.CSharp, new StringReader(expression)).ParseExpression();
        }

        public static ResolveResult ResolveLowLevel(string fileName, string fileContent, int caretLine, int caretColumn, CompilationUnit compilationUnit,
                                                    string expressionString, Expression expression, ExpressionContext context)
        {
            var resolver = ParserService.CreateResolver(fileName) as NRefactoryResolver;
            if (resolver == null || expression == null)
                return null;
            var info = fileContent == null ? ParserService.GetParseInformation(fileName) : ParserService.ParseFile(fileName, new StringTextBuffer(fileContent));
            if (!resolver.Initialize(info, caretLine, caretColumn))
                return null;
            if (fileContent != null)
                resolver.RunLookupTableVisitor(fileContent);
            return resolver.ResolveInternal(expression, context, null);
        }

        /// <summary>The syntax node of the member the resolver was initialized in.</summary>
        public static INode GetCallingMemberNode(CompilationUnit compilationUnit, NRefactoryResolver resolver)
        {
            var member = resolver.CallingMember;
            if (compilationUnit == null || member == null)
                return null;
            return Find(compilationUnit, member.Region.BeginLine);
        }

        static INode Find(INode node, int line)
        {
            foreach (var child in node.Children)
            {
                if ((child is MethodDeclaration || child is ConstructorDeclaration || child is PropertyDeclaration || child is FieldDeclaration)
                    && child.StartLocation.Line == line)
                    return child;
                if (child is TypeDeclaration || child is NamespaceDeclaration)
                {
                    var found = Find(child, line);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }
}
