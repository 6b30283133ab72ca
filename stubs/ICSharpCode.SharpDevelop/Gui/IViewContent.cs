// Stand-in of the IDE framework's view content (ICSharpCode.SharpDevelop, not served): a document shown in the
// workbench, made by a display binding for an opened file.
using System;
using System.Collections.Generic;
using System.IO;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IViewContent : IDisposable, ICanBeDirty
    {
        object Control { get; }
        IWorkbenchWindow WorkbenchWindow { get; set; }
        string TitleName { get; }
        string TabPageText { get; }
        IList<OpenedFile> Files { get; }
        OpenedFile PrimaryFile { get; }
        string PrimaryFileName { get; }
        bool IsDisposed { get; }
        bool IsDirty { get; }
        bool IsReadOnly { get; }
        bool IsViewOnly { get; }
        event EventHandler Disposed;
        void Load(OpenedFile file, Stream stream);
        void Save(OpenedFile file, Stream stream);
        INavigationPoint BuildNavPoint();
        bool SupportsSwitchFromThisWithoutSaveLoad(OpenedFile file, IViewContent newView);
        bool SupportsSwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView);
        void SwitchFromThisWithoutSaveLoad(OpenedFile file, IViewContent newView);
        void SwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView);
    }
}
