// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): finds the
// references to a class, member or local variable: each whole-word occurrence of its name in the code files of the
// open solution (but the ignored ones) is resolved at its place, and kept when it resolves to the entity.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.CSharp;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Refactoring
{
    public static class RefactoringService
    {
        /// <summary>The column (X) and line (Y), 1-based, of an offset of the text.</summary>
        public static Point GetPosition(string fileContent, int offset)
        {
            var line = 1;
            var lineStart = 0;
            for (var i = 0; i < offset && i < fileContent.Length; i++)
            {
                if (fileContent[i] == '\n')
                {
                    line++;
                    lineStart = i + 1;
                }
            }
            return new Point(offset - lineStart + 1, line);
        }

        static IEnumerable<string> CodeFiles(IEnumerable<string> ignoredFiles)
        {
            var ignored = new HashSet<string>(ignoredFiles ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var solution = ProjectService.OpenSolution;
            if (solution == null)
                return Enumerable.Empty<string>();
            // Every parsable, existing file of every project is searched, whatever the entity's
            // accessibility. The framework narrows the search to projects that can see the entity,
            // and to the class's own files for a private member.
            return solution.Projects.SelectMany(p => p.Items.OfType<FileProjectItem>())
                .Select(i => i.FileName)
                .Where(f => ParserService.GetParser(f) != null && !ignored.Contains(f) && File.Exists(f))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        public static List<Reference> FindReferences(IEntity entity, IProgressMonitor progressMonitor, List<string> ignoredFiles = null)
        {
            var references = new List<Reference>();
            foreach (var fileName in CodeFiles(ignoredFiles))
            {
                if (progressMonitor != null && progressMonitor.CancellationToken.IsCancellationRequested)
                    return null;
                var text = ParserService.GetParseableFileContent(fileName)?.Text;
                if (text != null)
                    references.AddRange(FindReferencesLocal(entity, fileName, text, text, progressMonitor) ?? new List<Reference>());
            }
            return references;
        }

        public static List<Reference> FindReferences(IClass c, IProgressMonitor progressMonitor, List<string> ignoredFiles) => FindReferences((IEntity)c, progressMonitor, ignoredFiles);

        public static List<Reference> FindReferences(IMember member, IProgressMonitor progressMonitor, List<string> ignoredFiles) => FindReferences((IEntity)member, progressMonitor, ignoredFiles);

        public static Dictionary<IMember, List<Reference>> FindReferences(IClass declaringType, List<IMember> members, IProgressMonitor progressMonitor, List<string> ignoredFiles)
        {
            var result = new Dictionary<IMember, List<Reference>>();
            foreach (var member in members)
            {
                var references = FindReferences(member, progressMonitor, ignoredFiles);
                if (references == null)
                    return null;
                result[member] = references;
            }
            return result;
        }

        /// <summary>The references to a local variable or parameter: in the file of its member, within the member.</summary>
        public static List<Reference> FindReferences(LocalResolveResult local, IProgressMonitor progressMonitor)
        {
            var member = local.CallingMember;
            var fileName = member?.DeclaringType?.CompilationUnit?.FileName;
            var text = fileName == null ? null : ParserService.GetParseableFileContent(fileName)?.Text;
            if (text == null)
                return new List<Reference>();
            var info = ParserService.GetParseInformation(fileName);
            var finder = new TextFinder(local.VariableName);
            var references = new List<Reference>();
            for (var match = finder.Find(text, 0); match.Position >= 0; match = finder.Find(text, match.Position + match.Length))
            {
                var position = GetPosition(text, match.Position);
                if (member.BodyRegion.IsInside(position.Y, position.X) || member.Region.IsInside(position.Y, position.X))
                    references.Add(new Reference(fileName, match.Position, match.Length, local.VariableName, local));
            }
            return references;
        }

        public static List<Reference> FindReferencesLocal(IEntity entity, string fileName, string fileContent, string searchText, IProgressMonitor progressMonitor)
        {
            var info = ParserService.GetParseInformation(fileName);
            if (info == null)
                return null;
            var finder = LanguageProperties.CSharp.GetFindEntityReferencesTextFinder(entity);
            var expressionFinder = new CSharpExpressionFinder();
            var references = new List<Reference>();
            for (var match = finder.Find(searchText, 0); match.Position >= 0; match = finder.Find(searchText, match.Position + match.Length))
            {
                var expression = expressionFinder.FindFullExpression(fileContent, match.Position + match.Length);
                var result = ParserService.Resolve(expression, 0, 0, fileName, fileContent);
                if (result != null && result.IsReferenceTo(entity))
                    references.Add(new Reference(fileName, match.Position, match.Length, expression.Expression, result));
            }
            return references;
        }

        /// <summary>For an indexer call resolved to nothing the expression without its index; false when there is none.</summary>
        public static bool FixIndexerExpression(IExpressionFinder expressionFinder, ref ExpressionResult expr, MemberResolveResult mrr)
        {
            var text = expr.Expression;
            if (text == null || !text.EndsWith("]", StringComparison.Ordinal) || mrr != null)
                return false;
            var open = text.LastIndexOf('[');
            if (open <= 0)
                return false;
            expr.Expression = text.Substring(0, open);
            return true;
        }
    }
}
