// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of one parsed file.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface ICompilationUnit
    {
        string FileName { get; set; }

        IProjectContent ProjectContent { get; }

        IList<IClass> Classes { get; }

        bool ErrorsDuringCompile { get; set; }

        IClass GetInnermostClass(int caretLine, int caretColumn);
    }
}
