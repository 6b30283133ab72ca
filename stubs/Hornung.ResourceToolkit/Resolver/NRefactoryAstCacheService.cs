// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): parses code files and expressions with the parser library and resolves expressions in them;
// while the cache is enabled, the syntax tree of a file is parsed once for each content it has.
using System.Collections.Generic;
using System.IO;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;

namespace Hornung.ResourceToolkit.Resolver
{
    public static class NRefactoryAstCacheService
    {
        static readonly Dictionary<string, KeyValuePair<string, CompilationUnit>> cache = new Dictionary<string, KeyValuePair<string, CompilationUnit>>(System.StringComparer.OrdinalIgnoreCase);

        public static bool CacheEnabled { get; private set; }

        public static void EnableCache()
        {
            CacheEnabled = true;
        }

        public static void DisableCache()
        {
            CacheEnabled = false;
            lock (cache)
                cache.Clear();
        }

        public static CompilationUnit GetFullAst(SupportedLanguage language, string fileName, string fileContent)
        {
            // This stub parses only C# and gives null for other languages. The toolkit hands the
            // given language to NRefactory's parser factory, which also parses VB.NET.
            if (language != SupportedLanguage.CSharp)
                return null;
            lock (cache)
            {
                if (CacheEnabled && fileName != null && cache.TryGetValue(fileName, out var cached) && cached.Key == fileContent)
                    return cached.Value;
            }
            var parser = ParserFactory.CreateParser(language, new StringReader(fileContent ?? string.Empty));
            parser.Parse();
            if (CacheEnabled && fileName != null)
            {
                lock (cache)
                    cache[fileName] = new KeyValuePair<string, CompilationUnit>(fileContent, parser.CompilationUnit);
            }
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
