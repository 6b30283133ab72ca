// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the type of an attribute as written: Name or
// NameAttribute, whichever the project content has (else NameAttribute).
namespace ICSharpCode.SharpDevelop.Dom
{
    public class AttributeReturnType : IReturnType
    {
        readonly DefaultReturnType withSuffix;
        readonly DefaultReturnType asWritten;

        public AttributeReturnType(string name, IProjectContent projectContent, System.Collections.Generic.IList<string> lookupNamespaces)
        {
            withSuffix = new DefaultReturnType(name.EndsWith("Attribute") ? name : name + "Attribute", projectContent, lookupNamespaces);
            asWritten = new DefaultReturnType(name, projectContent, lookupNamespaces);
            NameInternal = name.EndsWith("Attribute") ? name.Substring(0, name.Length - "Attribute".Length) : name;
        }

        /// <summary>The name as written, without the Attribute suffix.</summary>
        public string NameInternal { get; }

        IReturnType Resolved => withSuffix.GetUnderlyingClass() != null || asWritten.GetUnderlyingClass() == null ? withSuffix : asWritten;

        public string Name => Resolved.Name;

        public string FullyQualifiedName => Resolved.FullyQualifiedName;

        public string DotNetName => Resolved.DotNetName;

        public IClass GetUnderlyingClass() => Resolved.GetUnderlyingClass();

        public bool IsConstructedReturnType => false;

        public ConstructedReturnType CastToConstructedReturnType() => null;

        public override string ToString() => FullyQualifiedName;
    }
}
