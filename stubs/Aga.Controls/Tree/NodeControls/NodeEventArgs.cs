// Stands in for the TreeViewAdv library (not served): arguments of the node controls' events.
using System;
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; private set; }
    }

    public class NodeControlValueEventArgs : NodeEventArgs
    {
        public NodeControlValueEventArgs(TreeNodeAdv node)
            : base(node)
        {
        }

        public object Value { get; set; }
    }

    public class DrawEventArgs : NodeEventArgs
    {
        public DrawEventArgs(TreeNodeAdv node, EditableControl control, DrawContext context, string text)
            : base(node)
        {
            Control = control;
            Context = context;
            Text = text;
        }

        public DrawContext Context { get; private set; }

        public EditableControl Control { get; private set; }

        public string Text { get; set; }

        public Color TextColor { get; set; }

        public Brush BackgroundBrush { get; set; }

        public Font Font { get; set; }
    }

    public class LabelEventArgs : EventArgs
    {
        public LabelEventArgs(object subject, string oldLabel, string newLabel)
        {
            Subject = subject;
            OldLabel = oldLabel;
            NewLabel = newLabel;
        }

        public object Subject { get; private set; }

        public string OldLabel { get; private set; }

        public string NewLabel { get; private set; }
    }
}
