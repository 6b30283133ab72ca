// Stand-in of the IDE framework's bookmarks (ICSharpCode.SharpDevelop.Bookmarks, not served): the editor margin's mark of
// a class declaration; context menu builders read its class.
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop.Bookmarks
{
    public class ClassBookmark
    {
        public ClassBookmark(IClass c)
        {
            Class = c;
        }

        public IClass Class { get; }
    }
}
