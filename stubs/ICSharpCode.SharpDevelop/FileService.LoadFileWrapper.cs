// Stand-in of the IDE framework's file service (ICSharpCode.SharpDevelop, not served), continued: the load of a file
// in the view of a given display binding (rather than the file type's own), shown in the workbench.
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop
{
    public static partial class FileService
    {
        public sealed class LoadFileWrapper
        {
            readonly IDisplayBinding binding;
            readonly bool switchToOpenedView;

            public LoadFileWrapper(IDisplayBinding binding, bool switchToOpenedView)
            {
                this.binding = binding;
                this.switchToOpenedView = switchToOpenedView;
            }

            public void Invoke(string fileName)
            {
                var file = GetOrCreateOpenedFile(fileName);
                var view = binding.CreateContentForFile(file);
                if (view == null)
                {
                    return;
                }
                if (!view.Files.Contains(file) || file.RegisteredViewContents.Count == 0 || file.CurrentView != view)
                {
                    file.ForceInitializeView(view);
                }
                WorkbenchSingleton.Workbench.ShowView(view, switchToOpenedView);
            }
        }
    }
}
