// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a class, struct or interface read from a parsed file; the parts of a partial class are joined by name in the
// project content.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultClass : AbstractEntity, IClass
    {
        readonly string nameSpace;

        public DefaultClass(ICompilationUnit compilationUnit, IClass declaringType, string nameSpace, string name) : base(declaringType, name)
        {
            CompilationUnit = compilationUnit;
            this.nameSpace = nameSpace ?? string.Empty;
        }

        public ICompilationUnit CompilationUnit { get; }

        public ClassType ClassType { get; set; }

        public override string Namespace => DeclaringType?.Namespace ?? nameSpace;

        public override string FullyQualifiedName => DeclaringType != null ? DeclaringType.FullyQualifiedName + "." + Name
            : nameSpace.Length == 0 ? Name : nameSpace + "." + Name;

        public override string DotNetName => DeclaringType != null ? DeclaringType.DotNetName + "+" + Name : FullyQualifiedName;

        public override IProjectContent ProjectContent => CompilationUnit?.ProjectContent;

        public IList<IMethod> Methods { get; } = new List<IMethod>();

        public IList<IProperty> Properties { get; } = new List<IProperty>();

        public IList<IField> Fields { get; } = new List<IField>();

        public IList<IClass> InnerClasses { get; } = new List<IClass>();

        public IList<IReturnType> BaseTypes { get; } = new List<IReturnType>();

        public bool IsPartial { get; set; }

        public virtual IList<IClass> Parts
        {
            get
            {
                if (!IsPartial || ProjectContent == null)
                    return new List<IClass> { this };
                var parts = ProjectContent.Classes.Where(c => c.FullyQualifiedName == FullyQualifiedName).ToList();
                return parts.Count > 0 ? parts : new List<IClass> { this };
            }
        }

        /// <summary>This class, then its base classes (those the project contents hold), each once.</summary>
        public IEnumerable<IClass> ClassInheritanceTree
        {
            get
            {
                var visited = new HashSet<string> { FullyQualifiedName };
                yield return this;
                var queue = new Queue<IClass>();
                queue.Enqueue(GetCompoundClass());
                while (queue.Count > 0)
                {
                    foreach (var baseType in queue.Dequeue().BaseTypes)
                    {
                        var baseClass = baseType.GetUnderlyingClass();
                        if (baseClass != null && visited.Add(baseClass.FullyQualifiedName))
                        {
                            yield return baseClass;
                            queue.Enqueue(baseClass);
                        }
                    }
                }
            }
        }

        public bool IsTypeInInheritanceTree(IClass possibleBaseClass)
        {
            return possibleBaseClass != null && ClassInheritanceTree.Any(c => c.FullyQualifiedName == possibleBaseClass.FullyQualifiedName);
        }

        public virtual IClass GetCompoundClass()
        {
            var parts = Parts;
            return parts.Count < 2 ? this : new CompoundClass(parts[0], parts);
        }
    }
}
