// Stand-in of the IDE framework's project browser node of a project file (ICSharpCode.SharpDevelop, not served);
// renaming the node renames the file (and so its project item and the items that depend on it).
using System;
using System.IO;

namespace ICSharpCode.SharpDevelop.Project
{
    public class FileNode : AbstractProjectBrowserTreeNode
    {
        public FileNode(string fileName) : base(Path.GetFileName(fileName))
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public string FileExtension => Path.GetExtension(FileName);

        public bool DrawBold
        {
            get => NodeFont != null && NodeFont.Bold;
            set => NodeFont = value ? new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont, System.Drawing.FontStyle.Bold) : null;
        }

        IProject project;

        public override IProject Project => project ?? base.Project;

        public void SetProject(IProject value) => project = value;

        public FileProjectItem ProjectItem { get; set; }

        /// <summary>The typed label as a name of the item's file: trimmed, the file's extension taken off where it was typed.</summary>
        public static string FixName(string label, FileProjectItem item)
        {
            var name = (label ?? string.Empty).Trim();
            var extension = Path.GetExtension(item?.FileName ?? string.Empty);
            if (extension.Length > 0 && name.Length > extension.Length && name.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - extension.Length);
            }
            return name;
        }

        /// <summary>A name a file can have: not empty, no path or invalid file-name characters, not only dots.</summary>
        public static bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.IndexOfAny(new[] { '\\', '/', ':' }) < 0 && name.Trim('.').Length > 0;
        }

        /// <summary>Renames the file to the new name (the file's extension kept when the name has none) through the file
        /// service (the project service renames its item and the items that depend on it).</summary>
        public override bool AfterLabelEdit(string newName)
        {
            if (!IsValidName(newName))
            {
                return false;
            }
            if (Path.GetExtension(newName).Length == 0)
            {
                newName += FileExtension;
            }
            var newFileName = Path.Combine(Path.GetDirectoryName(FileName), newName);
            if (!FileService.RenameFile(FileName, newFileName, false))
            {
                return false;
            }
            FileName = newFileName;
            Text = newName;
            return true;
        }

        public FileNodeStatus FileNodeStatus
        {
            get
            {
                if (!File.Exists(FileName))
                {
                    return FileNodeStatus.Missing;
                }
                if (ProjectItem == null)
                {
                    return FileNodeStatus.None;
                }
                return string.IsNullOrEmpty(ProjectItem.DependentUpon) ? FileNodeStatus.InProject : FileNodeStatus.BehindFile;
            }
        }
    }
}
