// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a type named in the code; its full name is the class of that name the project content holds (looked up with the
// usings of the file), else the name as written.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultReturnType : IReturnType
    {
        readonly IProjectContent projectContent;
        readonly IList<string> lookupNamespaces;

        public DefaultReturnType(string name, IProjectContent projectContent, IList<string> lookupNamespaces)
        {
            Name = name;
            this.projectContent = projectContent;
            this.lookupNamespaces = lookupNamespaces ?? new List<string>();
        }

        public string Name { get; }

        public string FullyQualifiedName => GetUnderlyingClass()?.FullyQualifiedName ?? Name;

        public string DotNetName => GetUnderlyingClass()?.DotNetName ?? Name;

        public IClass GetUnderlyingClass()
        {
            if (projectContent == null)
                return null;
            return new[] { string.Empty }.Concat(lookupNamespaces)
                .Select(ns => projectContent.GetClass(ns.Length == 0 ? Name : ns + "." + Name, 0))
                .FirstOrDefault(c => c != null);
        }

        public bool IsConstructedReturnType => false;

        public ConstructedReturnType CastToConstructedReturnType() => null;

        public override string ToString() => FullyQualifiedName;
    }
}
