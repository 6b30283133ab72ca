using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ranorex.Integrations.TestRail.Controls.Helper
{
	public static class ObservableCollectionHelper
	{
        /// <summary>
        /// Removes all elements from the ObservableCollection if the condition is met
        /// </summary>
        public static int Remove<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // The matches are copied to a list first, because removing from the collection while
            // enumerating it would throw; the count of removed items is returned.
            var matches = coll.Where(condition).ToList();
            foreach (var match in matches)
            {
                coll.Remove(match);
            }
            return matches.Count;
        }
    }
}
