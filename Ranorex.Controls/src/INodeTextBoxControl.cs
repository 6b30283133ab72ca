using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;

namespace Ranorex.Controls
{
    /// <summary>
    /// The editor a tree node's text is edited in.
    /// </summary>
    public interface INodeTextBoxControl
    {
        Control EditControl { get; }

        string Text { get; set; }

        int Width { get; set; }

        Point Location { get; set; }

        void Init();

        void OnKeyDown(PreviewKeyDownEventArgs e);

        void OnUpdateEditor();

        void OnBeginEdit(TreeNodeAdv node, Point editPosition);

        event EventHandler<PreviewKeyDownEventArgs> KeyDownEvent;

        event EventHandler<EventArgs> TextChangedEvent;

        event EventHandler<EventArgs> OkEvent;

        event EventHandler<EventArgs> CancelEvent;
    }
}
