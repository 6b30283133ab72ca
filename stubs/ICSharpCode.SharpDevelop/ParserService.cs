// Stand-in of the IDE framework's parser service (ICSharpCode.SharpDevelop, not served): parses the code files of the open solution
// into the code model, one project content a project. The host has one thread, so a file is parsed when asked for
// (nothing is ever queued); each parse raises ParseInformationUpdated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop
{
    public static class ParserService
    {
        static readonly Dictionary<string, ParseInformation> parsed = new Dictionary<string, ParseInformation>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<IProject, IProjectContent> projectContents = new Dictionary<IProject, IProjectContent>();
        /// <summary>
        /// Every file goes to this one C# parser; the IDE picks among the parsers that add-ins
        /// register.
        /// </summary>
        static readonly IParser parser = new CSharpCodeParser();

        public static event EventHandler<ParseInformationEventArgs> ParseInformationUpdated;

        public static Encoding DefaultFileEncoding => Encoding.UTF8;

        public static IProjectContent DefaultProjectContent { get; } = new DefaultProjectContent(null);

        /// <summary>
        /// Always false here, because the stub loads no solution projects in the background, unlike
        /// the IDE's loader thread.
        /// </summary>
        public static bool LoadSolutionProjectsThreadRunning => false;

        public static IEnumerable<IProjectContent> AllProjectContents
        {
            get
            {
                lock (projectContents)
                    return projectContents.Values.Concat(projectContents.Values.SelectMany(c => c.ReferencedContents)).Distinct().ToList();
            }
        }

        /// <summary>
        /// Always false, because the stub never queues a parse.
        /// </summary>
        public static bool IsQueued(FileName fileName) => false;

        public static IParser GetParser(string fileName) => parser.CanParse(fileName) ? parser : null;

        public static IProjectContent GetProjectContent(IProject project)
        {
            if (project == null)
                return DefaultProjectContent;
            lock (projectContents)
            {
                if (!projectContents.TryGetValue(project, out var content))
                    projectContents[project] = content = new DefaultProjectContent(project);
                return content;
            }
        }

        /// <summary>The text of a file: that of its open editor, else the file on disk.</summary>
        public static ITextBuffer GetParseableFileContent(string fileName)
        {
            var provider = FileService.GetOpenFile(fileName) as Editor.ITextEditorProvider;
            if (provider?.TextEditor != null)
                return new StringTextBuffer(provider.TextEditor.Document.Text);
            return File.Exists(fileName) ? new StringTextBuffer(File.ReadAllText(fileName, DefaultFileEncoding)) : null;
        }

        public static ParseInformation GetExistingParseInformation(string fileName)
        {
            lock (parsed)
                return parsed.TryGetValue(fileName, out var info) ? info : null;
        }

        public static ParseInformation GetParseInformation(string fileName)
        {
            return GetExistingParseInformation(fileName) ?? ParseFile(fileName);
        }

        public static ParseInformation ParseFile(string fileName) => ParseFile(fileName, null);

        public static ParseInformation ParseFile(string fileName, ITextBuffer fileContent)
        {
            var fileParser = GetParser(fileName);
            if (fileParser == null)
                return null;
            fileContent = fileContent ?? GetParseableFileContent(fileName);
            if (fileContent == null)
                return null;
            var projectContent = GetProjectContent(ProjectService.FindFile(fileName)?.Project);
            var unit = fileParser.Parse(projectContent, fileName, fileContent);
            var info = new ParseInformation(unit);
            var old = GetExistingParseInformation(fileName);
            lock (parsed)
                parsed[fileName] = info;
            (projectContent as DefaultProjectContent)?.UpdateCompilationUnit(unit);
            DomCache.Clear();
            ParseInformationUpdated?.Invoke(null, new ParseInformationEventArgs(FileName.Create(fileName), projectContent, old?.CompilationUnit, info));
            return info;
        }

        public static System.Threading.Tasks.Task<ParseInformation> BeginParse(string fileName) => BeginParse(fileName, null);

        /// <summary>
        /// The parse runs at once on the calling thread and the task comes back already completed;
        /// the IDE's BeginParse parses in the background.
        /// </summary>
        public static System.Threading.Tasks.Task<ParseInformation> BeginParse(string fileName, ITextBuffer fileContent)
        {
            return System.Threading.Tasks.Task.FromResult(ParseFile(fileName, fileContent));
        }

        public static IExpressionFinder GetExpressionFinder(string fileName) => GetParser(fileName) == null ? null : new Dom.CSharp.CSharpExpressionFinder();

        public static IResolver CreateResolver(string fileName) => GetParser(fileName) == null ? null : new Dom.NRefactoryResolver.NRefactoryResolver(LanguageProperties.CSharp);

        public static ResolveResult Resolve(ExpressionResult expressionResult, int caretLine, int caretColumn, string fileName, string fileContent)
        {
            return Resolve(CreateResolver(fileName), expressionResult, caretLine, caretColumn, fileName, fileContent);
        }

        /// <summary>Resolves the expression at its region (else at the line and column) of the parsed file.</summary>
        public static ResolveResult Resolve(IResolver resolver, ExpressionResult expressionResult, int caretLine, int caretColumn, string fileName, string fileContent)
        {
            if (resolver == null || expressionResult.Expression == null)
                return null;
            if (expressionResult.Region.IsEmpty)
                expressionResult.Region = new DomRegion(caretLine, caretColumn);
            var info = fileContent == null ? GetParseInformation(fileName) : ParseFile(fileName, new StringTextBuffer(fileContent));
            return resolver.Resolve(expressionResult, info, fileContent);
        }

        public static ResolveResult Resolve(int offset, Editor.IDocument document, string fileName)
        {
            var expression = GetExpressionFinder(fileName)?.FindFullExpression(document.Text, offset) ?? new ExpressionResult(null);
            var line = document.GetLineForOffset(offset);
            return Resolve(expression, line.LineNumber, offset - line.Offset + 1, fileName, document.Text);
        }
    }
}
