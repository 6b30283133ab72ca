/*
 * Describes a drop on the repository tree: the target node, whether the drop lands before, inside
 * or after it, an insertion index, the drag effect, and whatever element info, copied repository
 * entries or bitmap the dragged data carries. Create fills it from the tree's drop position and
 * the data object.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Core;

namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// What is dropped on the repository tree, and where.
    /// </summary>
    public class DropData
    {
        public enum DropPlace
        {
            Before,
            Inside,
            After
        }

        public IRepositoryNode Node { get; set; }

        public DropPlace Place { get; set; }

        /// <summary>
        /// Index among the children of <see cref="Node"/> to insert before; -1 for the end.
        /// </summary>
        public int Index { get; set; }

        public DragDropEffects Effect { get; set; }

        public ElementInfo ElementInfo { get; set; }

        public RepoClipboardObject RepoClipboardObject { get; set; }

        public IDictionary<string, Bitmap> Images { get; set; }

        public bool HasElementInfo => ElementInfo != null;

        public bool HasRepoClipboardObject => RepoClipboardObject != null;

        public bool HasImages => Images != null && Images.Count > 0;

        /// <summary>
        /// Any position other than Before or After, including none, maps to Inside.
        /// </summary>
        public static DropPlace DropPlaceFrom(NodePosition position)
        {
            switch (position)
            {
                case NodePosition.Before:
                    return DropPlace.Before;
                case NodePosition.After:
                    return DropPlace.After;
                default:
                    return DropPlace.Inside;
            }
        }

        public static DropData Create(DropPosition position, DragDropEffects effect, IDataObject data, int index)
        {
            // Node is null when the position has no node or its tag is not an IRepositoryNode.
            // Both payloads are looked up by their type's full name.
            var dropData = new DropData
            {
                Node = position.Node?.Tag as IRepositoryNode,
                Place = DropPlaceFrom(position.Position),
                Index = index,
                Effect = effect,
                ElementInfo = data.GetData(typeof(ElementInfo).FullName) as ElementInfo,
                RepoClipboardObject = data.GetData(typeof(RepoClipboardObject).FullName) as RepoClipboardObject
            };
            // Without a bitmap, Images stays null and HasImages is false. A bitmap is stored under
            // the single key "Image".
            if (data.GetData(DataFormats.Bitmap) is Bitmap bitmap)
            {
                dropData.Images = new Dictionary<string, Bitmap> { { "Image", bitmap } };
            }
            return dropData;
        }
    }
}
