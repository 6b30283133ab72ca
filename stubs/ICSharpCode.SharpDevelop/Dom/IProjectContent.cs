// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of one project (or of the files parsed outside a project).
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IProjectContent
    {
        object Project { get; }

        LanguageProperties Language { get; }

        string AssemblyName { get; }

        ICollection<IClass> Classes { get; }

        IList<IProjectContent> ReferencedContents { get; }

        void AddReferencedContent(IProjectContent content);

        IClass GetClass(string typeName, int typeParameterCount);

        bool ContainsReferencedContent(IProjectContent otherProjectContent);
    }
}
