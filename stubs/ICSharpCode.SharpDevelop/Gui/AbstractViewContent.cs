// Stand-in of the IDE framework's view content base (ICSharpCode.SharpDevelop, not served): keeps the opened files the
// view shows, its window, title and dirty state; loading and saving go through the view's own Load/Save; the fork's
// debugger notices reach the view through its OnDebuggerService_* methods.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpDevelop.Debugging;

namespace ICSharpCode.SharpDevelop.Gui
{
    public abstract class AbstractViewContent : IViewContent
    {
        readonly List<OpenedFile> files = new List<OpenedFile>();
        IWorkbenchWindow workbenchWindow;
        bool isReadOnly;
        string titleName;
        string tabPageText;

        protected AbstractViewContent(OpenedFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            files.Add(file);
            file.RegisterView(this);
            file.FileNameChanged += (sender, e) => OnFileNameChanged((OpenedFile)sender);
            HookDebuggerService();
        }

        void HookDebuggerService()
        {
            DebuggerService.DebugStarted += OnDebuggerService_DebugStarted;
            DebuggerService.DebugStopped += OnDebuggerService_DebugStopped;
            DebuggerService.RunDetachedStarted += OnDebuggerService_RunDetachedStarted;
            DebuggerService.RunDetachedStopped += OnDebuggerService_RunDetachedStopped;
        }

        protected virtual void OnDebuggerService_DebugStarted(object sender, EventArgs e)
        {
        }

        protected virtual void OnDebuggerService_DebugStopped(object sender, EventArgs e)
        {
        }

        protected virtual void OnDebuggerService_RunDetachedStarted(object sender, EventArgs e)
        {
        }

        protected virtual void OnDebuggerService_RunDetachedStopped(object sender, EventArgs e)
        {
        }

        public abstract object Control { get; }

        public IWorkbenchWindow WorkbenchWindow
        {
            get => workbenchWindow;
            set
            {
                if (workbenchWindow != value)
                {
                    workbenchWindow = value;
                    OnWorkbenchWindowChanged();
                }
            }
        }

        protected virtual void OnWorkbenchWindowChanged()
        {
        }

        public virtual string TitleName
        {
            get => titleName ?? (PrimaryFile != null ? Path.GetFileName(PrimaryFileName) : "");
            set
            {
                titleName = value;
                TitleNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler TitleNameChanged;

        public virtual string TabPageText
        {
            get => tabPageText ?? TitleName;
            set => tabPageText = value;
        }

        /// <summary>Whether saving may write a temporary file first and then replace the file.</summary>
        public virtual bool IsSafeSavingSupported => true;

        /// <summary>Whether the workbench reloads the view when its file is changed outside.</summary>
        public virtual bool DetectExternalChanges => true;

        public bool IsActiveViewContent => WorkbenchSingleton.Workbench?.ActiveViewContent == this;

        /// <summary>The control of the view that shows the primary file (each file has one view here: the view's own).</summary>
        protected static object GetPrimaryViewControl(IViewContent viewContent)
        {
            return viewContent?.Control;
        }

        /// <summary>
        /// Files is a plain list here, so a file added to it later is neither registered with this
        /// view nor watched for renames. SharpDevelop's view content keeps a collection that
        /// registers each added file with the view and unregisters each removed one.
        /// </summary>
        public IList<OpenedFile> Files => files;

        public OpenedFile PrimaryFile => files.Count > 0 ? files[0] : null;

        public string PrimaryFileName => PrimaryFile?.FileName;

        public bool IsDisposed { get; private set; }

        public event EventHandler Disposed;

        public virtual void Dispose()
        {
            DebuggerService.DebugStarted -= OnDebuggerService_DebugStarted;
            DebuggerService.DebugStopped -= OnDebuggerService_DebugStopped;
            DebuggerService.RunDetachedStarted -= OnDebuggerService_RunDetachedStarted;
            DebuggerService.RunDetachedStopped -= OnDebuggerService_RunDetachedStopped;
            foreach (var file in files)
            {
                file.UnregisterView(this);
            }
            IsDisposed = true;
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        public virtual bool IsDirty
        {
            get
            {
                foreach (var file in files)
                {
                    if (file.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public virtual bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    OnReadOnlyChanged(value);
                }
            }
        }

        protected virtual void OnReadOnlyChanged(bool readOnly)
        {
        }

        public virtual bool IsViewOnly => files.Count == 0;

        public virtual void Load(OpenedFile file, Stream stream)
        {
        }

        public virtual void Save(OpenedFile file, Stream stream)
        {
        }

        protected virtual void OnFileNameChanged(OpenedFile file)
        {
        }

        public virtual INavigationPoint BuildNavPoint()
        {
            return null;
        }

        public virtual bool SupportsSwitchFromThisWithoutSaveLoad(OpenedFile file, IViewContent newView)
        {
            return newView == this;
        }

        public virtual bool SupportsSwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView)
        {
            return oldView == this;
        }

        public virtual void SwitchFromThisWithoutSaveLoad(OpenedFile file, IViewContent newView)
        {
        }

        public virtual void SwitchToThisWithoutSaveLoad(OpenedFile file, IViewContent oldView)
        {
        }
    }
}
