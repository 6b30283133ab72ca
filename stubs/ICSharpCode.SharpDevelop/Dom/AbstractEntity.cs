// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the common part of a class and a member, filled by the parser.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public abstract class AbstractEntity : IEntity
    {
        protected AbstractEntity(IClass declaringType, string name)
        {
            DeclaringType = declaringType;
            Name = name;
        }

        public string Name { get; set; }

        public virtual string FullyQualifiedName => DeclaringType == null ? Name : DeclaringType.FullyQualifiedName + "." + Name;

        public virtual string Namespace => DeclaringType?.Namespace ?? string.Empty;

        public virtual string DotNetName => DeclaringType == null ? FullyQualifiedName : DeclaringType.DotNetName + "." + Name;

        public string Documentation { get; set; }

        public DomRegion Region { get; set; }

        public DomRegion BodyRegion { get; set; }

        public IClass DeclaringType { get; }

        public IList<IAttribute> Attributes { get; } = new List<IAttribute>();

        public bool IsPublic { get; set; }

        public bool IsInternal { get; set; }

        public bool IsProtected { get; set; }

        public bool IsStatic { get; set; }

        public virtual IProjectContent ProjectContent => DeclaringType?.ProjectContent;

        /// <summary>True when code of the calling class may use this entity: public; internal from the same project;
        /// private from its own class or a class nested in it; protected from a derived class (through a reference of
        /// the calling class, or a static member).</summary>
        public bool IsAccessible(IClass callingClass, bool isAccessThoughReferenceOfCurrentClass)
        {
            if (IsPublic)
                return true;
            if (callingClass == null)
                return false;
            if (IsInternal && callingClass.ProjectContent == ProjectContent)
                return true;
            var owner = DeclaringType ?? this as IClass;
            for (var c = callingClass; c != null && owner != null; c = c.DeclaringType)
            {
                if (c.FullyQualifiedName == owner.FullyQualifiedName)
                    return true;
                if (IsProtected && (isAccessThoughReferenceOfCurrentClass || IsStatic) && c.IsTypeInInheritanceTree(owner))
                    return true;
            }
            return false;
        }

        public override string ToString() => FullyQualifiedName;
    }
}
