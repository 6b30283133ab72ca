/*
 * Orders candidates by class first and by signed priority second, so PreferIgnore ranks below
 * Ambiguous and Ambiguous below PreferSolitude whatever the priorities. Equality and every
 * operator route through Equals(Preference) and CompareTo(Preference), so they agree with each
 * other. Most static fields mark the extremes of each class, and AddPriority derives shifted
 * copies.
 */
using System;
using JetBrains.Annotations;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin.Wpf
{
    internal struct Preference : IEquatable<Preference>, IComparable<Preference>, IComparable
    {
        [NotNull]
        public static readonly Preference MinIgnore = new Preference(PreferenceClass.PreferIgnore, int.MinValue);

        [NotNull]
        public static readonly Preference MaxIgnore = new Preference(PreferenceClass.PreferIgnore, int.MaxValue);

        [NotNull]
        public static readonly Preference MinAmbiguous = new Preference(PreferenceClass.Ambiguous, int.MinValue);

        [NotNull]
        public static readonly Preference MaxAmbiguous = new Preference(PreferenceClass.Ambiguous, int.MaxValue);

        [NotNull]
        public static readonly Preference MinSolitude = new Preference(PreferenceClass.PreferSolitude, int.MinValue);

        [NotNull]
        public static readonly Preference MaxSolitude = new Preference(PreferenceClass.PreferSolitude, int.MaxValue);

        /// <summary>
        /// Since class outweighs priority, MinValue and MaxValue bound every value whose class is
        /// one of the three known ones.
        /// </summary>
        [NotNull]
        public static readonly Preference MinValue = MinIgnore;

        /// <summary>
        /// Equal to what NullPreference returns for every role.
        /// </summary>
        [NotNull]
        public static readonly Preference Zero = new Preference(PreferenceClass.Ambiguous, 0);

        [NotNull]
        public static readonly Preference MaxValue = MaxSolitude;

        public Preference(PreferenceClass @class, int priority)
        {
            Class = @class;
            Priority = priority;
        }

        public PreferenceClass Class { get; }
        public int Priority { get; }

        public static bool operator < (Preference left, Preference right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator > (Preference left, Preference right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator == (Preference left, Preference right)
        {
            return left.Equals(right);
        }

        public static bool operator != (Preference left, Preference right)
        {
            return !left.Equals(right);
        }

        public static bool operator <= (Preference left, Preference right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >= (Preference left, Preference right)
        {
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Keeps the class and adds the delta to the priority without clamping; example:
        /// (PreferSolitude, 1).AddPriority(2) gives (PreferSolitude, 3).
        /// </summary>
        public Preference AddPriority(int priorityDelta)
        {
            return new Preference(Class, Priority + priorityDelta);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, so equal values hash alike.
            return HashHelper.HashCode(Class, Priority);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Preference))
                return false;

            // Null or another type gives false; otherwise the typed comparison of both fields
            // decides.
            return ((Preference) obj).Equals(this);
        }

        public bool Equals(Preference other)
        {
            return Class == other.Class && Priority == other.Priority;
        }

        /// <summary>
        /// Example: (PreferIgnore, 1000) against (Ambiguous, -5) takes the PreferIgnore case and
        /// returns -1, so a larger priority does not help across classes.
        /// </summary>
        public int CompareTo(Preference other)
        {
            if (Class == other.Class)
                return Priority.CompareTo(other.Priority);

            switch (Class)
            {
            case PreferenceClass.PreferIgnore:
                return -1;
            case PreferenceClass.Ambiguous:
                // Ambiguous ranks above only PreferIgnore.
                if (other.Class == PreferenceClass.PreferIgnore)
                    return 1;
                else
                    return -1;
            case PreferenceClass.PreferSolitude:
                return 1;
            default:
                // Reached only when this value's own class is none of the three handled ones.
                throw new InvalidOperationException("Unknown enum value " + Class + " for PreferenceClass.");
            }
        }

        int IComparable.CompareTo(object obj)
        {
            // Null fails this test too and throws rather than sorting first.
            if (!(obj is Preference))
                throw new ArgumentOutOfRangeException("obj", "Only comparable to other instances of Preference.");

            return CompareTo((Preference) obj);
        }
    }
}
