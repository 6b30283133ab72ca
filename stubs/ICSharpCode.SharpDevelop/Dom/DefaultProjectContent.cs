// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of one project: the compilation units of its parsed files, and the contents it references.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultProjectContent : IProjectContent
    {
        readonly Dictionary<string, ICompilationUnit> units = new Dictionary<string, ICompilationUnit>(StringComparer.OrdinalIgnoreCase);
        readonly List<IProjectContent> referencedContents = new List<IProjectContent>();

        public DefaultProjectContent(object project)
        {
            Project = project;
        }

        public object Project { get; }

        public virtual string AssemblyName => (Project as Project.IProject)?.Name;

        public LanguageProperties Language => (Project as Project.IProject)?.Language == "VBNet" ? LanguageProperties.VBNet : LanguageProperties.CSharp;

        public IList<IProjectContent> ReferencedContents => referencedContents;

        public virtual ICollection<IClass> Classes
        {
            get
            {
                lock (units)
                    return units.Values.SelectMany(u => u.Classes).ToList();
            }
        }

        public void AddReferencedContent(IProjectContent content)
        {
            if (content != null && content != this && !referencedContents.Contains(content))
                referencedContents.Add(content);
        }

        public void UpdateCompilationUnit(ICompilationUnit unit)
        {
            lock (units)
                units[unit.FileName] = unit;
        }

        /// <summary>
        /// In this stub the typeParameterCount argument is ignored and names are compared
        /// ordinally, so a generic class is found by its bare name and VB names are case-sensitive.
        /// The framework's project content also matches the count of type parameters and compares
        /// names with the language's comparer.
        /// </summary>
        public IClass GetClass(string typeName, int typeParameterCount)
        {
            return FindClass(Classes, typeName) ?? referencedContents.Select(c => FindClass(c.Classes, typeName)).FirstOrDefault(c => c != null);
        }

        static IClass FindClass(IEnumerable<IClass> classes, string typeName)
        {
            foreach (var c in classes)
            {
                if (c.FullyQualifiedName == typeName)
                    return c.GetCompoundClass();
                if (typeName.StartsWith(c.FullyQualifiedName + ".", StringComparison.Ordinal))
                {
                    var inner = FindClass(c.InnerClasses, typeName);
                    if (inner != null)
                        return inner;
                }
            }
            return null;
        }

        public bool ContainsReferencedContent(IProjectContent otherProjectContent)
        {
            return otherProjectContent == this || referencedContents.Contains(otherProjectContent);
        }
    }
}
