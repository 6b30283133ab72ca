// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): callbacks run when a parse brings new classes (cached
// lookups over the old ones are then stale).
using System;
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public static class DomCache
    {
        static readonly List<KeyValuePair<Action, object>> registered = new List<KeyValuePair<Action, object>>();

        public static void RegisterForClear(Action action, object entity)
        {
            lock (registered)
                registered.Add(new KeyValuePair<Action, object>(action, entity));
        }

        public static void UnRegisterForClear(Action action)
        {
            lock (registered)
                registered.RemoveAll(p => p.Key == action);
        }

        public static void Clear()
        {
            List<KeyValuePair<Action, object>> actions;
            lock (registered)
            {
                actions = new List<KeyValuePair<Action, object>>(registered);
                registered.Clear();
            }
            foreach (var pair in actions)
                pair.Key();
        }
    }
}
