// Stands in for the TreeViewAdv library (not served): a node control that the user may change.
using System;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class InteractiveControl : BindableControl
    {
        public bool EditEnabled { get; set; } = true;

        public event EventHandler<NodeControlValueEventArgs> IsEditEnabledValueNeeded;

        protected bool IsEditEnabled(TreeNodeAdv node)
        {
            if (!EditEnabled)
                return false;
            var args = new NodeControlValueEventArgs(node) { Value = true };
            IsEditEnabledValueNeeded?.Invoke(this, args);
            return args.Value is bool && (bool)args.Value;
        }
    }
}
