using System;
using System.Threading;

namespace Ranorex.Common.Types
{
	/// <summary>
	/// Globally unique identifier.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay, nq}")]
	public struct ObjectId<T> : IConstrainedValue<ObjectId<T>>, IEquatable<ObjectId<T>>, IComparable<ObjectId<T>>
	{
		/// <summary>
		/// Represents an empty <see cref="ObjectId"/>.
		/// </summary>
		public static readonly ObjectId<T> Empty = new ObjectId<T>(NoIdValue);

		/// <summary>
		/// Represents the maximum valid <see cref="ObjectId"/>.
		/// Kept as small for using it with bit fields.
		/// </summary>
		public const int MaxId = 2147473647;

		/// <summary>
		/// Empty and default(ObjectId&lt;T&gt;) both hold 0. In sequential use NewObjectId counts
		/// from 1 up to MaxId and then starts again at 1, so it does not hand out 0.
		/// </summary>
		private const int NoIdValue = 0;

		/// <summary>
		/// Static fields of a generic type exist once per T, so each ObjectId&lt;T&gt; counts on
		/// its own and the same number appears for different T.
		/// </summary>
		private static int objectIdCounter = 0;

		/// <summary>
		/// Gets a new ObjectId.
		/// </summary>
		/// <returns>
		/// New ObjectId.
		/// </returns>
		public static ObjectId<T> NewObjectId()
		{
			return new ObjectId<T>(NextId());
		}

		// non-public for testing purposes 
		internal static void __ForTestingOnly__SetCounterToValue(int value)
		{
			objectIdCounter = value;
		}

        /// <summary>
        /// the value if the object id
        /// </summary>
        public readonly int Value;

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectId"/> struct.
		/// </summary>
		/// <param name="value">Id</param>
		public ObjectId(int value)
		{
			this.Value = value;
		}

		private string DebuggerDisplay
		{
			get { return string.Format("Id: {0}", this.Value); }
		}

		/// <inheritdoc/>
		public static bool operator ==(ObjectId<T> x, ObjectId<T> y)
		{
			return x.Value == y.Value;
		}

		/// <inheritdoc/>
		public static bool operator !=(ObjectId<T> x, ObjectId<T> y)
		{
			return !(x == y);
		}

		/// <inheritdoc/>
		public static bool operator <(ObjectId<T> x, ObjectId<T> y)
		{
			return x.CompareTo(y) < 0;
		}

		/// <inheritdoc/>
		public static bool operator >(ObjectId<T> x, ObjectId<T> y)
		{
			return x.CompareTo(y) > 0;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is ObjectId<T> && this.Value == ((ObjectId<T>)obj).Value;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// The int is its own hash, so equal ids hash alike.
			return this.Value;
		}

		/// <summary>
		/// Checks the constraints for this value.
		/// </summary>
		/// <returns>The checked value.</returns>
		public ObjectId<T> Check()
		{
			// ObjectId has no constraint to enforce; every int value passes.
			return this;
		}

		/// <inheritdoc/>
		public bool Equals(ObjectId<T> other)
		{
			return this == other;
		}

		// just to avoid boxing:
		//
		public int CompareTo(ObjectId<T> other)
		{
			int x = this.Value;
			return x.CompareTo(other.Value);
		}

		private static int NextId()
		{
			// A counter at MaxId or below zero is reset to 0, so the next id is 1.
			if (objectIdCounter >= MaxId || objectIdCounter < 0)
				objectIdCounter = 0;

			return Interlocked.Increment(ref objectIdCounter);
		}
	}
}
