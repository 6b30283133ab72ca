// Stand-in of the IDE framework's opened file (ICSharpCode.SharpDevelop, not served): a file on disk with the view
// contents that show it; saving asks the current view to write it, loading hands the file to each new view.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop
{
    /// <summary>
    /// This stub class can be created directly; in the IDE, OpenedFile is abstract and its
    /// instances come from the file service.
    /// </summary>
    public class OpenedFile
    {
        readonly List<IViewContent> registeredViews = new List<IViewContent>();
        string fileName;
        bool isDirty;

        protected OpenedFile()
        {
        }

        public OpenedFile(string fileName, bool isUntitled = false)
        {
            this.fileName = fileName;
            IsUntitled = isUntitled;
        }

        public string FileName
        {
            get => fileName;
            set
            {
                if (fileName != value)
                {
                    var oldName = fileName;
                    fileName = value;
                    FileService.OpenedFileRenamed(this, oldName);
                    FileNameChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsUntitled { get; private set; }

        public bool InLoadOperation { get; private set; }

        public bool InSaveOperation { get; private set; }

        public event EventHandler FileNameChanged;

        public event EventHandler IsDirtyChanged;

        public bool IsDirty
        {
            get => isDirty;
            set
            {
                if (isDirty != value)
                {
                    isDirty = value;
                    IsDirtyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void MakeDirty()
        {
            IsDirty = true;
        }

        public virtual event EventHandler FileClosed;

        public virtual IList<IViewContent> RegisteredViewContents => registeredViews.AsReadOnly();

        public IViewContent CurrentView { get; private set; }

        public virtual void RegisterView(IViewContent view)
        {
            if (!registeredViews.Contains(view))
            {
                registeredViews.Add(view);
            }
            if (CurrentView == null)
            {
                CurrentView = view;
            }
        }

        public virtual void UnregisterView(IViewContent view)
        {
            registeredViews.Remove(view);
            if (CurrentView == view)
            {
                CurrentView = registeredViews.Count > 0 ? registeredViews[0] : null;
            }
            if (registeredViews.Count == 0)
            {
                FileService.OpenedFileClosed(this);
                FileClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Forgets the file when no view shows it any more.</summary>
        public void CloseIfAllViewsClosed()
        {
            if (registeredViews.Count == 0)
            {
                FileService.OpenedFileClosed(this);
                FileClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public Stream OpenRead()
        {
            return File.OpenRead(FileName);
        }

        /// <summary>Loads the file into a view that is not shown yet.</summary>
        public void ForceInitializeView(IViewContent view)
        {
            RegisterView(view);
            if (IsUntitled || !File.Exists(FileName))
            {
                return;
            }
            InLoadOperation = true;
            try
            {
                using (var stream = OpenRead())
                {
                    view.Load(this, stream);
                }
            }
            finally
            {
                InLoadOperation = false;
            }
        }

        public void ReloadFromDisk()
        {
            foreach (var view in registeredViews.ToArray())
            {
                ForceInitializeView(view);
            }
            IsDirty = false;
        }

        /// <summary>Saves the file under a new name (the opened file takes that name).</summary>
        public void SaveToDisk(string newFileName)
        {
            FileName = newFileName;
            IsUntitled = false;
            SaveToDisk();
        }

        /// <summary>
        /// An untitled file is written here under the name it has; the IDE's OpenedFile throws
        /// instead of saving an untitled file.
        /// </summary>
        public void SaveToDisk()
        {
            // With no view registered, the call returns without writing anything and raises no
            // error.
            if (CurrentView == null)
            {
                return;
            }
            InSaveOperation = true;
            OnBeginSave();
            try
            {
                using (var stream = new MemoryStream())
                {
                    CurrentView.Save(this, stream);
                    File.WriteAllBytes(FileName, stream.ToArray());
                }
            }
            finally
            {
                InSaveOperation = false;
                OnEndSave();
            }
            IsDirty = false;
            ICSharpCode.Core.FileUtility.RaiseFileSaved(new ICSharpCode.Core.FileNameEventArgs(FileName));
        }

        protected virtual void OnBeginSave()
        {
        }

        protected virtual void OnEndSave()
        {
        }
    }
}
