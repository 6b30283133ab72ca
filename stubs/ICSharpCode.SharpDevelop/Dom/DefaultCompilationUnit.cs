// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of one parsed file.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultCompilationUnit : ICompilationUnit
    {
        public DefaultCompilationUnit(IProjectContent projectContent)
        {
            ProjectContent = projectContent;
        }

        public string FileName { get; set; }

        public IProjectContent ProjectContent { get; }

        public IList<IClass> Classes { get; } = new List<IClass>();

        public IList<string> Usings { get; } = new List<string>();

        public bool ErrorsDuringCompile { get; set; }

        public IClass GetInnermostClass(int caretLine, int caretColumn)
        {
            IClass found = null;
            var candidates = Classes;
            while (true)
            {
                var inner = candidates.FirstOrDefault(c => c.Region.IsInside(caretLine, caretColumn));
                if (inner == null)
                    return found;
                found = inner;
                candidates = inner.InnerClasses;
            }
        }
    }
}
