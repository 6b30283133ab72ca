// Stand-in of the IDE framework's bookmarks (ICSharpCode.SharpDevelop.Bookmarks, not served): the editor margin's mark of
// a member declaration; context menu builders read its member.
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop.Bookmarks
{
    public class ClassMemberBookmark
    {
        public ClassMemberBookmark(IMember member)
        {
            Member = member;
        }

        public IMember Member { get; }
    }
}
