// Stands in for the TreeViewAdv library (not served): a node control whose value comes from a property of
// the node's tag (DataPropertyName) or, in virtual mode, from the ValueNeeded/ValuePushed events.
using System;
using System.Reflection;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class BindableControl : NodeControl
    {
        public bool VirtualMode { get; set; }

        public string DataPropertyName { get; set; } = string.Empty;

        public event EventHandler<NodeControlValueEventArgs> ValueNeeded;

        public event EventHandler<NodeControlValueEventArgs> ValuePushed;

        public virtual object GetValue(TreeNodeAdv node)
        {
            if (VirtualMode)
            {
                var args = new NodeControlValueEventArgs(node);
                ValueNeeded?.Invoke(this, args);
                return args.Value;
            }
            var property = GetProperty(node);
            return property != null ? property.GetValue(node.Tag, null) : null;
        }

        public virtual void SetValue(TreeNodeAdv node, object value)
        {
            if (VirtualMode)
            {
                ValuePushed?.Invoke(this, new NodeControlValueEventArgs(node) { Value = value });
                return;
            }
            var property = GetProperty(node);
            if (property != null && property.CanWrite)
                property.SetValue(node.Tag, value, null);
        }

        private PropertyInfo GetProperty(TreeNodeAdv node)
        {
            if (node == null || node.Tag == null || string.IsNullOrEmpty(DataPropertyName))
                return null;
            return node.Tag.GetType().GetProperty(DataPropertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }
    }
}
