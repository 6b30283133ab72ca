// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the names visible at a place: the members of the
// calling class and its base classes, and the classes of the namespaces a file imports.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public static class CtrlSpaceResolveHelper
    {
        public static void AddContentsFromCalling(List<ICompletionEntry> result, IClass callingClass, IMember callingMember)
        {
            var seen = new HashSet<string>();
            for (var c = callingClass; c != null && seen.Add(c.FullyQualifiedName); c = c.BaseTypes.Select(b => b.GetUnderlyingClass()).FirstOrDefault(b => b != null))
            {
                var compound = c.GetCompoundClass();
                result.AddRange(compound.Fields.Cast<ICompletionEntry>().Concat(compound.Properties).Concat(compound.Methods.Where(m => !m.IsConstructor)).Concat(compound.InnerClasses));
            }
        }

        public static void AddImportedNamespaceContents(List<ICompletionEntry> result, ICompilationUnit compilationUnit, IClass callingClass)
        {
            var projectContent = compilationUnit?.ProjectContent;
            if (projectContent == null)
                return;
            var namespaces = new HashSet<string>((compilationUnit as DefaultCompilationUnit)?.Usings ?? new List<string>()) { string.Empty };
            if (callingClass != null)
                namespaces.Add(callingClass.Namespace);
            result.AddRange(projectContent.Classes.Concat(projectContent.ReferencedContents.SelectMany(c => c.Classes)).Where(c => namespaces.Contains(c.Namespace)));
        }
    }
}
