/*
 * Marks the repository file behind the selected project browser node as the default repository,
 * through RepositoryUtil; owners that are not file nodes with a file project item are ignored.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Sharpdevelop;

namespace RxObjectRepository
{
    public class SetRepositoryAsDefault : AbstractCommand
    {
        public override void Run()
        {
            var fn = Owner as FileNode;
            if (fn != null) {
                var item = fn.ProjectItem as FileProjectItem;
                if (item != null) {
                    RepositoryUtil.SetRepositoryAsDefault(item);
                }
            }
        }
    }
}
