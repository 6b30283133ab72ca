using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Core;

namespace Ranorex.Controls
{
    /// <summary>
    /// ViewModel for dialogs that have the option to persist 'Do not show again' state. Warning/Information dialogs are the main consumer.
    /// </summary>
    internal sealed class DontShowAgainViewModel
    {
        private readonly Func<string> GetIdentifier;
        private static HashSet<string> IgnoreList
        {
            // Each read builds a new set from the configuration, so changes to it persist only
            // when assigned back.
            get => new(Configuration.Current.Tools.IgnoredDialogs);
            set
            {
                // Every assignment writes the array back and saves user settings.
                Configuration.Current.Tools.IgnoredDialogs = value.ToArray();
                Configuration.Current.TrySaveToUserSettings();
            }
        }

        /// <summary>
        /// Whether or not the associated window/dialog should display its content again
        /// </summary>
        public bool DoNotShowAgain
        {
            // Reads the configuration on every access, so changes made elsewhere are seen
            // immediately.
            get => IgnoreList.Contains(GetIdentifier());
            set => ApplyDoNotShowAgainState(value);
        }

        /// <summary>
        /// Initializes a new <see cref="DontShowAgainViewModel"/> instance
        /// </summary>
        /// <param name="getId">Func for retrieving an identifier attached to this instance. This id will be used as key for storing/accessing the 'do not show again' state</param>
        public DontShowAgainViewModel(Func<string> getId)
        {
            GetIdentifier = getId;
        }

        /// <summary>
        /// Applies the do not show again state for a view instance.
        /// Updates and syncs state changes to underlying persistance storage as well (see Configuration.TrySaveToUserSettings)
        /// </summary>
        public void ApplyDoNotShowAgainState(bool dontShowAgainState)
        {
            // Adding an id already present or removing one that is absent leaves the set
            // unchanged, but it is still written back and saved.
            if (dontShowAgainState)
            {
                // add to ignore list
                IgnoreListOperation((id, entries) => entries.Add(id));
            }
            else
            {
                // remove from ignore list
                IgnoreListOperation((id, entries) => entries.Remove(id));
            }
        }

        private void IgnoreListOperation(Action<string, HashSet<string>> op)
        {
            var ignoreList = IgnoreList;
            // The identifier is fetched again on every operation, so it reflects the current value
            // of the delegate.
            op(GetIdentifier(), ignoreList);

            IgnoreList = ignoreList;
        }
    }
}
