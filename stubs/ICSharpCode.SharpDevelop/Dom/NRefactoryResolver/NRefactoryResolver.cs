// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the resolver of a parsed
// file: initialized at a place of it (the class and member there), it resolves expressions by name with the code
// model and the local variables of the member.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;

namespace ICSharpCode.SharpDevelop.Dom.NRefactoryResolver
{
    public class NRefactoryResolver : IResolver
    {
        ParseInformation parseInfo;
        LookupTableVisitor lookupTable;
        int caretLine;
        int caretColumn;

        public NRefactoryResolver(LanguageProperties languageProperties)
        {
            LanguageProperties = languageProperties;
            Language = languageProperties == LanguageProperties.VBNet ? SupportedLanguage.VBNet : SupportedLanguage.CSharp;
        }

        public LanguageProperties LanguageProperties { get; }

        public SupportedLanguage Language { get; }

        public IClass CallingClass { get; private set; }

        public IMember CallingMember { get; private set; }

        public ICompilationUnit CompilationUnit => parseInfo?.CompilationUnit;

        public bool Initialize(ParseInformation parseInformation, int caretLine, int caretColumn)
        {
            parseInfo = parseInformation;
            lookupTable = null;
            this.caretLine = caretLine;
            this.caretColumn = caretColumn;
            var unit = parseInformation?.CompilationUnit;
            if (unit == null)
            {
                CallingClass = null;
                CallingMember = null;
                return false;
            }
            CallingClass = unit.GetInnermostClass(caretLine, caretColumn);
            CallingMember = CallingClass == null ? null
                : CallingClass.Methods.Cast<IMember>().Concat(CallingClass.Properties).Concat(CallingClass.Fields)
                    .FirstOrDefault(m => m.Region.IsInside(caretLine, caretColumn) || m.BodyRegion.IsInside(caretLine, caretColumn));
            return true;
        }

        /// <summary>True when the resolver was initialized in the member that holds the place.</summary>
        public bool Initialized(int line, int column)
        {
            if (parseInfo == null)
                return false;
            if (CallingMember != null)
                return CallingMember.Region.IsInside(line, column) || CallingMember.BodyRegion.IsInside(line, column);
            return caretLine == line && caretColumn == column;
        }

        public void RunLookupTableVisitor(INode currentMemberNode)
        {
            lookupTable = new LookupTableVisitor(Language);
            currentMemberNode.AcceptVisitor(lookupTable, null);
        }

        public void RunLookupTableVisitor(string fileContent)
        {
            var unit = ParseCurrentMemberAsCompilationUnit(fileContent);
            if (unit != null)
                RunLookupTableVisitor(unit);
        }

        /// <summary>
        /// This stub parses the whole file text, so the lookup table built from it holds the local
        /// variables of every member. The framework's resolver parses only the body of the current
        /// member.
        /// </summary>
        public CompilationUnit ParseCurrentMemberAsCompilationUnit(string fileContent)
        {
            var parser = ParserFactory.CreateParser(Language, new StringReader(fileContent ?? string.Empty));
            parser.Parse();
            return parser.CompilationUnit;
        }

        /// <summary>The lines between the braces of the body of the member the resolver was initialized in (from the
        /// line after the opening brace to the line before the closing one); null without a member or body.</summary>
        public string ExtractCurrentMethodBody(string fileContent)
        {
            var body = CallingMember?.BodyRegion ?? DomRegion.Empty;
            if (fileContent == null || body.IsEmpty || body.EndLine < body.BeginLine)
                return null;
            var begin = OffsetOfLine(fileContent, body.BeginLine) + body.BeginColumn - 1;
            var end = OffsetOfLine(fileContent, body.EndLine) + body.EndColumn - 1;
            if (begin < 0 || end > fileContent.Length || end < begin)
                return null;
            var bodyStart = fileContent.IndexOf('\n', begin) + 1;
            var bodyEnd = fileContent.LastIndexOf('\n', System.Math.Max(0, end - 1)) + 1;
            return bodyStart <= 0 || bodyEnd < bodyStart ? string.Empty : fileContent.Substring(bodyStart, bodyEnd - bodyStart);
        }

        static int OffsetOfLine(string text, int line)
        {
            var offset = 0;
            for (var i = 1; i < line; i++)
            {
                offset = text.IndexOf('\n', offset) + 1;
                if (offset <= 0)
                    return -1;
            }
            return offset;
        }

        public static bool IsInside(Location between, Location start, Location end)
        {
            if (between.Line < start.Line || between.Line > end.Line)
                return false;
            if (between.Line == start.Line && between.Column < start.Column)
                return false;
            return between.Line != end.Line || between.Column <= end.Column;
        }

        internal LocalLookupVariable FindLocalVariable(string name)
        {
            if (lookupTable == null || !lookupTable.Variables.TryGetValue(name, out var variables))
                return null;
            var here = new Location(caretColumn, caretLine);
            // When no declaration of the name spans the caret, this stub falls back to the last
            // declaration, and among several that span it, it takes the last one. The framework's
            // resolver returns the first declaration that spans the caret, and null when none
            // does.
            return variables.LastOrDefault(v => IsInside(here, v.StartPos, v.EndPos)) ?? variables.LastOrDefault();
        }

        public IReturnType GetVariableType(LocalLookupVariable variable)
        {
            var unit = CompilationUnit as DefaultCompilationUnit;
            return variable?.TypeRef == null ? null : new DefaultReturnType(variable.TypeRef.Type, CompilationUnit?.ProjectContent, unit?.Usings);
        }

        internal IClass FindClass(string name)
        {
            return new DefaultReturnType(name, CompilationUnit?.ProjectContent, (CompilationUnit as DefaultCompilationUnit)?.Usings).GetUnderlyingClass();
        }

        public ResolveResult CreateMemberResolveResult(IMember member) => new MemberResolveResult(CallingClass, CallingMember, member);

        public ResolveResult ResolveInternal(Expression expression, ExpressionContext context, ResolveVisitor visitor)
        {
            return (visitor ?? new ResolveVisitor(this)).Resolve(expression);
        }

        public ResolveResult Resolve(ExpressionResult expressionResult, ParseInformation parseInfo, string fileContent)
        {
            if (expressionResult.Expression == null)
                return null;
            var line = expressionResult.Region.IsEmpty ? caretLine : expressionResult.Region.BeginLine;
            var column = expressionResult.Region.IsEmpty ? caretColumn : expressionResult.Region.BeginColumn;
            if (!Initialize(parseInfo, line, column))
                return null;
            if (fileContent != null && CallingMember != null)
                RunLookupTableVisitor(fileContent);
            var parser = ParserFactory.CreateParser(Language, new StringReader(expressionResult.Expression));
            var expression = parser.ParseExpression();
            return expression == null ? null : ResolveInternal(expression, expressionResult.Context, null);
        }
    }
}
