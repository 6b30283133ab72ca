/*
 * Orders role preferences first by class and then by priority, so any PreferIgnore value ranks
 * below any Ambiguous value, which ranks below any PreferSolitude value, whatever their
 * priorities. Role detectors compare these values to pick the most preferred member of a group,
 * and the Min and Max constants mark the bounds of each class.
 */
using System;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	internal struct Preference
		: IEquatable<Preference>
		, IComparable<Preference>
		, IComparable
	{
		public static readonly Preference MinIgnore = new Preference(PreferenceClass.PreferIgnore, Int32.MinValue);
		public static readonly Preference MaxIgnore = new Preference(PreferenceClass.PreferIgnore, Int32.MaxValue);

		public static readonly Preference MinAmbiguous = new Preference(PreferenceClass.Ambiguous, Int32.MinValue);
		public static readonly Preference MaxAmbiguous = new Preference(PreferenceClass.Ambiguous, Int32.MaxValue);

		public static readonly Preference MinSolitude = new Preference(PreferenceClass.PreferSolitude, Int32.MinValue);
		public static readonly Preference MaxSolitude = new Preference(PreferenceClass.PreferSolitude, Int32.MaxValue);


		/// <summary>
		/// Because class outranks priority, these bound the whole order; for example MinAmbiguous
		/// still compares above MaxIgnore.
		/// </summary>
		public static readonly Preference MinValue = MinIgnore;
		public static readonly Preference Zero = new Preference(PreferenceClass.Ambiguous, 0);
		public static readonly Preference MaxValue = MaxSolitude;


		public Preference(PreferenceClass @class, int priority)
		{
			Class = @class;
			Priority = priority;
		}

		public PreferenceClass Class { get; }
		public int Priority { get; }
		

		public static bool operator <(Preference left, Preference right)
		{
			return left.CompareTo(right) < 0;
		}


		public static bool operator >(Preference left, Preference right)
		{
			return left.CompareTo(right) > 0;
		}


		public static bool operator ==(Preference left, Preference right)
		{
			return left.Equals(right);
		}


		public static bool operator !=(Preference left, Preference right)
		{
			return !left.Equals(right);
		}


		public static bool operator <=(Preference left, Preference right)
		{
			return left.CompareTo(right) <= 0;
		}


		public static bool operator >=(Preference left, Preference right)
		{
			return left.CompareTo(right) >= 0;
		}


		/// <summary>
		/// Plain int addition, so in an unchecked context a delta past the Int32 range wraps;
		/// MaxSolitude.AddPriority(1) would give priority Int32.MinValue.
		/// </summary>
		public Preference AddPriority(int priorityDelta)
		{
			return new Preference(Class, Priority + priorityDelta);
		}


		public override int GetHashCode()
		{
			return HashHelper.HashCode(Class, Priority);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Preference other))
				return false;

			// A non-Preference argument, including null, gives false; otherwise the typed Equals
			// decides, so boxed and unboxed comparisons agree.
			return other.Equals(this);
		}

		public bool Equals(Preference other)
		{
			return Class == other.Class && Priority == other.Priority;
		}

		public int CompareTo(Preference other)
		{
			if (Class == other.Class)
				return Priority.CompareTo(other.Priority);

			// With different classes only the class order counts: Ambiguous against PreferIgnore
			// returns 1, and Ambiguous against PreferSolitude returns -1.
			switch (Class)
			{
				case PreferenceClass.PreferIgnore:
					return -1;

				case PreferenceClass.Ambiguous:
					return (other.Class == PreferenceClass.PreferIgnore)
						? 1
						: -1;

				case PreferenceClass.PreferSolitude:
					return 1;

				default:
					// Reached when Class is none of the three handled classes.
					throw new InvalidOperationException("Unknown enum value " + Class + " for PreferenceClass.");
			}
		}

		int IComparable.CompareTo(object obj)
		{
			// Unlike the typed overload, any argument that is not a Preference, including null,
			// throws instead of giving a sign.
			if (!(obj is Preference other))
				throw new ArgumentOutOfRangeException("obj", "Only comparable to other instances of Preference.");

			return CompareTo(other);
		}
	}
}
