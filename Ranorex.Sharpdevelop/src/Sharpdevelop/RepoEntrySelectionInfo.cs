/*
 * Holds a repository entry together with an optional screenshot name and guid, taken either
 * directly or from a menu item's Tag, and derives display texts from them.
 */
namespace Ranorex.Sharpdevelop
{
    using System;
    using System.Windows.Forms;
    using Ranorex.Controls;
    using Ranorex.Core.Repository;
    using ICSharpCode.Core;

    public class RepoEntrySelectionInfo
    {
        private string displayName;
        private string displayTitle;

        public RepoEntrySelectionInfo(RepositoryEntry entry, string imageName, string imageGuid)
        {
            Entry = entry;
            ImageName = imageName;
            ImageGuid = imageGuid;
        }

        /// <summary>
        /// A RepoImageNode tag supplies the entry and screenshot name, plus the guid when a
        /// screenshot image exists. A RepoTreeNode tag supplies only the entry, and any other tag
        /// leaves all three properties null.
        /// </summary>
        public RepoEntrySelectionInfo(ToolStripMenuItem menuItem)
        {
            if (menuItem.Tag is RepoImageNode) {
                RepoImageNode imgNode = menuItem.Tag as RepoImageNode;
                Entry = imgNode.Entry;
                ImageName = imgNode.ScreenshotName;
                CompressedImage img = imgNode.ScreenshotImage;
                if (img != null) {
                    ImageGuid = img.Guid;
                }
            } else if (menuItem.Tag is RepoTreeNode) {
                Entry = (menuItem.Tag as RepoTreeNode).Entry;
            }
        }

        public string ImageName { get; private set; }

        public string ImageGuid { get; private set; }

        public RepositoryEntry Entry { get; private set; }

        /// <summary>
        /// Computed on first read and then cached. It fills the resource template's Name tag with
        /// DisplayName.
        /// </summary>
        public string DisplayTitle {
            get { return displayTitle ?? (displayTitle = StringParser.Parse("${res:SharpDevelop.Refactoring.ReferencesTo}",
                                                                 new StringTagPair("Name", DisplayName))); }
        }

        /// <summary>
        /// Computed once. For example, entry FullName "Form.Button" with ImageName "Shot" gives
        /// "Form.Button.Shot", and a null Entry with the same ImageName gives ".Shot".
        /// </summary>
        public string DisplayName {
            get {
                if (displayName == null) {
                    displayName = Entry != null ? Entry.FullName : string.Empty;
                    if (!string.IsNullOrEmpty(ImageName)) {
                        displayName = displayName + "." + ImageName;
                    }
                }
                return displayName;
            }
        }
    }
}
