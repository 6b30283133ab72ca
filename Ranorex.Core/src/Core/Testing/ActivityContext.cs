/*
 * Ties an activity's lifetime to a using block: Begin calls ActivityStack.Begin, and Dispose ends,
 * via ActivityStack.End, every still-current descendant of that activity and then the activity
 * itself if it is current.
 */
using System;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Begins an activity on the current <see cref="ActivityStack"/> and ends it when disposed.
    /// </summary>
    internal sealed class ActivityContext : IDisposable
    {
        private readonly Activity activity;
        /// <summary>
        /// Set on the first Dispose so that later calls end nothing more.
        /// </summary>
        private bool disposed;

        private ActivityContext(Activity activity)
        {
            this.activity = activity;
        }

        public static ActivityContext Begin(Activity activity)
        {
            ActivityStack.Begin(activity);
            return new ActivityContext(activity);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;

            // inner activities that were left open end together with this one
            while (ActivityStack.Current != null && ActivityStack.Current != activity && IsDescendant(ActivityStack.Current))
                ActivityStack.End(ResultOf(ActivityStack.Current));
            // The activity is ended only when it is on top; if an unrelated activity is current,
            // nothing is ended here.
            if (ActivityStack.Current == activity)
                ActivityStack.End(ResultOf(activity));
        }

        private bool IsDescendant(Activity act)
        {
            // Walks upward from the parent, so the context's own activity returns false.
            for (var cur = act.Parent; cur != null; cur = cur.Parent)
            {
                if (cur == activity)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps a set status; a pending activity becomes Failed if any direct child activity
        /// failed, otherwise Success, ignoring children that are not activities.
        /// </summary>
        private static ActivityStatus ResultOf(Activity act)
        {
            if (act.Status != ActivityStatus.Pending)
                return act.Status;
            foreach (var child in act.Children)
            {
                var childAct = child as Activity;
                if (childAct != null && childAct.Status == ActivityStatus.Failed)
                    return ActivityStatus.Failed;
            }
            return ActivityStatus.Success;
        }
    }
}
