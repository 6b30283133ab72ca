// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): renames classes,
// members and found references in their files (the open editor's document, else the file on disk), asking the
// Renaming handlers first; jumps to a definition; shows found references (printed: the search results pad).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop.Refactoring
{
    public static class FindReferencesAndRenameHelper
    {
        public class RenameArgs<T> : EventArgs where T : class
        {
            public RenameArgs(T memberOrClass, string newName)
            {
                MemberOrClass = memberOrClass;
                NewName = newName;
            }

            public T MemberOrClass { get; }

            public string NewName { get; }

            public bool Handled { get; set; }
        }

        public static event EventHandler<RenameArgs<IClass>> RenamingClass;

        public static event EventHandler<RenameArgs<IMember>> RenamingMember;

        public static bool RenameClass(IClass c, string newName, bool showDialog)
        {
            var args = new RenameArgs<IClass>(c, newName);
            RenamingClass?.Invoke(null, args);
            if (args.Handled)
                return false;
            var references = RefactoringService.FindReferences(c, null, null) ?? new List<Reference>();
            AddDeclaration(references, c, c.Region);
            RenameReferences(references, newName);
            return true;
        }

        public static bool RenameMember(IMember member, string newName, bool showDialog)
        {
            var args = new RenameArgs<IMember>(member, newName);
            RenamingMember?.Invoke(null, args);
            if (args.Handled)
                return false;
            var references = RefactoringService.FindReferences(member, null, null) ?? new List<Reference>();
            AddDeclaration(references, member, member.Region);
            RenameReferences(references, newName);
            return true;
        }

        /// <summary>Adds the name in the entity's declaration when no found reference is there.</summary>
        static void AddDeclaration(List<Reference> references, IEntity entity, DomRegion region)
        {
            var fileName = (entity as IClass)?.CompilationUnit?.FileName ?? entity.DeclaringType?.CompilationUnit?.FileName;
            var text = fileName == null || region.IsEmpty ? null : ParserService.GetParseableFileContent(fileName)?.Text;
            if (text == null)
                return;
            var start = OffsetOf(text, region.BeginLine, region.BeginColumn);
            var end = region.EndLine > 0 ? OffsetOf(text, region.EndLine, region.EndColumn) : text.Length;
            var match = new TextFinder(entity.Name).Find(text.Substring(0, Math.Min(end, text.Length)), start);
            if (match.Position >= 0 && !references.Any(r => string.Equals(r.FileName, fileName, StringComparison.OrdinalIgnoreCase) && r.Offset == match.Position))
                references.Add(new Reference(fileName, match.Position, match.Length, entity.Name, null));
        }

        static int OffsetOf(string text, int line, int column)
        {
            var offset = 0;
            for (var l = 1; l < line && offset >= 0; l++)
                offset = text.IndexOf('\n', offset) + 1;
            return Math.Min(text.Length, Math.Max(0, offset) + column - 1);
        }

        public static void RenameReferences(List<Reference> references, string newName)
        {
            foreach (var file in references.GroupBy(r => r.FileName, StringComparer.OrdinalIgnoreCase))
            {
                var provider = FileService.GetOpenFile(file.Key) as ITextEditorProvider;
                var document = provider?.TextEditor?.Document;
                // A file that is not open in an editor is read and written on disk here and stays
                // closed; the framework opens each affected file and edits its editor document.
                var text = document != null ? document.Text : File.ReadAllText(file.Key);
                foreach (var reference in file.OrderByDescending(r => r.Offset))
                    text = text.Substring(0, reference.Offset) + newName + text.Substring(reference.Offset + reference.Length);
                if (document != null)
                    document.Text = text;
                else
                    File.WriteAllText(file.Key, text, ParserService.DefaultFileEncoding);
                ParserService.ParseFile(file.Key, new StringTextBuffer(text));
            }
        }

        public static void RenameReferences(Dictionary<string, List<Reference>> referencesByNewName) => RenameReferences(referencesByNewName, false);

        public static void RenameReferences(Dictionary<string, List<Reference>> referencesByNewName, bool isLocal)
        {
            foreach (var pair in referencesByNewName)
                RenameReferences(pair.Value, pair.Key);
        }

        public static IViewContent JumpToDefinition(IMember member)
        {
            var fileName = member?.DeclaringType?.CompilationUnit?.FileName;
            if (fileName == null || member.Region.IsEmpty)
                return null;
            return FileService.JumpToFilePosition(fileName, member.Region.BeginLine, member.Region.BeginColumn);
        }

        public static void ShowAsSearchResults(string title, List<Reference> references)
        {
            Console.WriteLine(title);
            foreach (var reference in references ?? new List<Reference>())
                Console.WriteLine("  " + reference);
        }
    }
}
