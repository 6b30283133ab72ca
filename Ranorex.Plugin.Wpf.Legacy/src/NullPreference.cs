/*
 * Rates every role the same, as Ambiguous with priority zero, equal to Preference.Zero, through
 * one shared instance.
 */
using JetBrains.Annotations;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class NullPreference : IRolePreference
    {
        [NotNull]
        public Preference GetPreference(RanorexRole role)
        {
            return new Preference(PreferenceClass.Ambiguous, 0);
        }

        [NotNull]
        public static readonly IRolePreference Instance = new NullPreference();
    }
}
