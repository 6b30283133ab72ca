// Stand-in of the IDE framework's file service (ICSharpCode.SharpDevelop, not served): the opened files, opening a
// file (or a new untitled one) in the view its display binding makes (shown in the workbench), saving, renaming and
// removing files on disk with the framework's events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop
{
    public static partial class FileService
    {
        /// <summary>
        /// Opened files are keyed by full path, ignoring case, in this stub's own dictionary;
        /// SharpDevelop's file service keeps its own table of opened files.
        /// </summary>
        static readonly Dictionary<string, OpenedFile> openedFiles = new Dictionary<string, OpenedFile>(StringComparer.OrdinalIgnoreCase);

        public static event EventHandler<FileEventArgs> FileCreated;
        public static event EventHandler<FileEventArgs> FileReplaced;
        public static event EventHandler<FileCancelEventArgs> FileRemoving;
        public static event EventHandler<FileEventArgs> FileRemoved;
        public static event EventHandler<FileRenamingEventArgs> FileRenaming;
        public static event EventHandler<FileRenameEventArgs> FileRenamed;
        public static event EventHandler<FileRenameEventArgs> FileCopied;
        public static event EventHandler SolutionInitCompleted;

        public static ICollection<OpenedFile> OpenedFiles => openedFiles.Values.ToList();

        static string Key(string fileName)
        {
            return Path.GetFullPath(fileName);
        }

        public static OpenedFile GetOpenedFile(string fileName)
        {
            return fileName != null && openedFiles.TryGetValue(Key(fileName), out var file) ? file : null;
        }

        public static OpenedFile GetOrCreateOpenedFile(string fileName)
        {
            var key = Key(fileName);
            if (!openedFiles.TryGetValue(key, out var file))
            {
                file = new OpenedFile(key);
                openedFiles[key] = file;
            }
            return file;
        }

        internal static void OpenedFileClosed(OpenedFile file)
        {
            openedFiles.Remove(Key(file.FileName));
        }

        public static bool IsOpen(string fileName)
        {
            return GetOpenFile(fileName) != null;
        }

        public static bool IsOpened(string fileName)
        {
            return GetOpenedFile(fileName) != null;
        }

        public static bool IsOpened(string fileName, Type viewType)
        {
            return GetOpenFile(fileName, viewType) != null;
        }

        public static IViewContent GetOpenFile(string fileName)
        {
            return GetOpenFile(fileName, null);
        }

        public static IViewContent GetOpenFile(string fileName, Type viewType)
        {
            if (fileName == null || WorkbenchSingleton.Workbench == null)
            {
                return null;
            }
            return WorkbenchSingleton.Workbench.ViewContentCollection.FirstOrDefault(v =>
                v.PrimaryFileName != null && FileUtility.IsEqualFileName(v.PrimaryFileName, fileName)
                && (viewType == null || viewType.IsInstanceOfType(v)));
        }

        public static IViewContent GetOpenedContent(string fileName, Type viewType)
        {
            return GetOpenFile(fileName, viewType);
        }

        public static IViewContent OpenFile(string fileName)
        {
            return OpenFile(fileName, true);
        }

        /// <summary>Opens the file as <see cref="OpenFile(string, bool)"/>; the result tells whether loading it failed.</summary>
        public static IViewContent OpenFile(string fileName, out FileOperationResult result)
        {
            IViewContent view = null;
            result = FileUtility.ObservedLoad(name => view = OpenFile(name, true), fileName);
            return view;
        }

        public static IViewContent OpenFile(string fileName, bool switchToOpenedView)
        {
            var open = GetOpenFile(fileName);
            if (open != null)
            {
                if (switchToOpenedView)
                {
                    open.WorkbenchWindow?.SelectWindow();
                }
                return open;
            }
            var binding = DisplayBindingService.GetBindingPerFileName(fileName);
            if (binding == null)
            {
                LoggingService.Warn("No display binding opens " + fileName);
                return null;
            }
            var file = GetOrCreateOpenedFile(fileName);
            IViewContent view = null;
            try
            {
                view = binding.CreateContentForFile(file);
            }
            finally
            {
                if (view == null)
                {
                    // no view shows the file: it is not open
                    file.CloseIfAllViewsClosed();
                }
            }
            if (view == null)
            {
                return null;
            }
            if (!view.Files.Contains(file) || file.RegisteredViewContents.Count == 0 || file.CurrentView != view)
            {
                file.ForceInitializeView(view);
            }
            WorkbenchSingleton.Workbench.ShowView(view, switchToOpenedView);
            return view;
        }

        /// <summary>Opens an untitled file of the given name holding the content in the view its display binding makes.</summary>
        public static IViewContent NewFile(string defaultName, string content)
        {
            var binding = DisplayBindingService.GetBindingPerFileName(defaultName);
            if (binding == null)
            {
                LoggingService.Warn("No display binding opens " + defaultName);
                return null;
            }
            var file = new OpenedFile(defaultName, true);
            var view = binding.CreateContentForFile(file);
            if (view == null)
            {
                return null;
            }
            file.RegisterView(view);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(content ?? string.Empty)))
            {
                view.Load(file, stream);
            }
            file.MakeDirty();
            WorkbenchSingleton.Workbench.ShowView(view, true);
            return view;
        }

        internal static void OpenedFileRenamed(OpenedFile file, string oldName)
        {
            var registered = oldName != null && GetOpenedFile(oldName) == file;
            if (registered)
            {
                openedFiles.Remove(Key(oldName));
            }
            if (file.FileName != null && (registered || file.RegisteredViewContents.Count > 0))
            {
                openedFiles[Key(file.FileName)] = file;
            }
        }

        public static void CloseContents(IEnumerable<OpenedFile> files, bool force)
        {
            foreach (var file in files.Where(f => f != null).ToList())
            {
                foreach (var view in file.RegisteredViewContents.ToList())
                {
                    if (view.WorkbenchWindow != null)
                    {
                        view.WorkbenchWindow.CloseWindow(force);
                    }
                    else
                    {
                        view.Dispose();
                    }
                }
            }
        }

        public static void SafeFileSave(string fileName, string content, bool raiseFileSaved = false)
        {
            File.WriteAllText(fileName, content, Encoding.UTF8);
            if (raiseFileSaved)
            {
                FileUtility.RaiseFileSaved(new FileNameEventArgs(fileName));
            }
        }

        public static void SafeFileSave(string fileName, global::Ranorex.Libs.Xml.XmlDoc document, bool raiseFileSaved = false)
        {
            using (var stream = File.Create(fileName))
            {
                document.Write(stream);
            }
            if (raiseFileSaved)
            {
                FileUtility.RaiseFileSaved(new FileNameEventArgs(fileName));
            }
        }

        public static void FireFileCreated(string fileName, bool isDirectory)
        {
            FileCreated?.Invoke(null, new FileEventArgs(fileName, isDirectory));
        }

        public static void FireFileReplaced(string fileName, bool isDirectory)
        {
            FileReplaced?.Invoke(null, new FileEventArgs(fileName, isDirectory));
        }

        public static void FireSolutionInitCompleted()
        {
            SolutionInitCompleted?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// This stub deletes outright, lets any IO error escape to the caller, and never reads
        /// refresh. SharpDevelop's RemoveFile sends the file or folder to the recycle bin, reports
        /// a failure in a message and returns false.
        /// </summary>
        public static bool RemoveFile(string fileName, bool isDirectory = false, bool refresh = true)
        {
            var e = new FileCancelEventArgs(fileName, isDirectory);
            FileRemoving?.Invoke(null, e);
            if (e.Cancel)
            {
                return false;
            }
            if (!e.OperationAlreadyDone)
            {
                if (isDirectory)
                {
                    Directory.Delete(fileName, true);
                }
                else if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            FileRemoved?.Invoke(null, new FileEventArgs(fileName, isDirectory));
            return true;
        }

        public static bool RenameFile(string oldName, string newName, bool isDirectory)
        {
            if (FileUtility.IsEqualFileName(oldName, newName))
            {
                return false;
            }
            var e = new FileRenamingEventArgs(oldName, newName, isDirectory);
            FileRenaming?.Invoke(null, e);
            if (e.Cancel)
            {
                return false;
            }
            // File.Move or Directory.Move errors escape to the caller here. SharpDevelop's
            // RenameFile catches them, shows a message and returns false.
            if (!e.OperationAlreadyDone)
            {
                if (isDirectory)
                {
                    Directory.Move(oldName, newName);
                }
                else
                {
                    File.Move(oldName, newName);
                }
            }
            var file = GetOpenedFile(oldName);
            if (file != null)
            {
                openedFiles.Remove(Key(oldName));
                file.FileName = Key(newName);
                openedFiles[Key(newName)] = file;
            }
            FileRenamed?.Invoke(null, new FileRenameEventArgs(oldName, newName, isDirectory));
            return true;
        }

        public static bool IsFileReadOnly(string fileName)
        {
            return File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
        }

        /// <summary>
        /// This stub only opens the file and ignores line and column. SharpDevelop's
        /// JumpToFilePosition also moves the caret of the opened view to that position.
        /// </summary>
        public static IViewContent JumpToFilePosition(string fileName, int line, int column)
        {
            return OpenFile(fileName, true);
        }
    }
}
