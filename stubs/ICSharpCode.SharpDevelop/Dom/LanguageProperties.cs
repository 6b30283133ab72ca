// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the properties of a language the resolver needs: case sensitivity, and how references to an entity are found in a text.
using System;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class LanguageProperties
    {
        public static readonly LanguageProperties CSharp = new LanguageProperties(false);
        public static readonly LanguageProperties VBNet = new LanguageProperties(true);

        LanguageProperties(bool caseInsensitive)
        {
            CaseInsensitive = caseInsensitive;
        }

        public bool CaseInsensitive { get; }

        public StringComparer NameComparer => CaseInsensitive ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;

        /// <summary>Finds the entity's name as a whole word (a constructor by its class's name).</summary>
        public ICSharpCode.SharpDevelop.Refactoring.TextFinder GetFindEntityReferencesTextFinder(IEntity entity)
        {
            var name = entity is IMethod method && method.IsConstructor ? method.DeclaringType.Name : entity.Name;
            return new ICSharpCode.SharpDevelop.Refactoring.TextFinder(name, CaseInsensitive);
        }

        public ICSharpCode.SharpDevelop.Refactoring.TextFinder GetFindClassReferencesTextFinder(IClass c) => GetFindEntityReferencesTextFinder(c);
    }
}
