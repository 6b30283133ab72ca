/*
 * Wraps a value that may be absent and builds equality, ordering, enumeration and binary
 * serialization on the hasValue flag. Value throws when the flag is false, so callers check
 * HasValue first or use AsEnumerable, which yields zero or one item. An empty Opt sorts below any
 * filled one, and two empty ones are equal whatever value they hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Ranorex.Core.Contracts
{
	[Serializable]
	public struct Opt<T> : IEquatable<Opt<T>>, IComparable<Opt<T>>, ISerializable
	{
		[DataMember]
		private readonly T value;
		[DataMember]
		private readonly bool hasValue;

		public static readonly Opt<T> None = new Opt<T>(default(T), false);

		/// <summary>
		/// A null value makes an empty Opt, but for value types the flag is always true, so new
		/// Opt&lt;int&gt;(0) holds 0.
		/// </summary>
		public Opt(T value)
			: this(value, value != null)
		{
		}

		/// <summary>
		/// Lets callers keep a null as a real value, as Res does for its Ok and Err sides.
		/// </summary>
		public Opt(T value, bool hasValue)
		{
			this.value = value;
			this.hasValue = hasValue;
		}

		/// <summary>
		/// Reads the keys that GetObjectData writes, so the two must use the same names.
		/// </summary>
		public Opt(SerializationInfo info, StreamingContext context)
		{
			this.value = (T)info.GetValue("value", typeof(T));
			this.hasValue = info.GetBoolean("hasValue");
		}

		[IgnoreDataMember]
		public T Value{
			get
			{
				if (!hasValue)
					throw new InvalidOperationException("WPF-Opt has no value");
				return value;
			}
		}

		public bool HasValue{
			get { return hasValue; }
		}

		public static bool operator ==(Opt<T> left, Opt<T> right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Opt<T> left, Opt<T> right)
		{
			return !left.Equals(right);
		}

		public override int GetHashCode()
		{
			// Empty instances hash by type alone, which matches Equals ignoring the stored value
			// when the flag is false.
			if (!hasValue) return typeof(T).GetHashCode();
			return HashHelper.HashCode(typeof(T), value);
		}

		public override bool Equals(object obj)
		{
			var otherOpt = obj as Opt<T>?;
			if (!otherOpt.HasValue) return false;
			return otherOpt.GetValueOrDefault().Equals(this);
		}

		public bool Equals(Opt<T> other)
		{
			return HasValue == other.HasValue
				&& (!HasValue || EqualityComparer<T>.Default.Equals(value, other.value));	
		}

		public int CompareTo(Opt<T> other)
		{
			if(!HasValue && !other.HasValue)
				return 0;

			if (!HasValue && other.HasValue)
				return -1;

			if(HasValue && !other.HasValue)
				return 1;

			return Comparer<T>.Default.Compare(value, other.value);
		}

		public static bool operator <(Opt<T> left, Opt<T> right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator >(Opt<T> left, Opt<T> right)
		{
			return left.CompareTo(right) > 0;
		}

		public override string ToString()
		{
			if(!HasValue)
				return "Opt<" + typeof(T).Name + ">{ Empty }";
			else
				return string.Format("Opt<{0}>{{ Value = {1} }}", typeof(T).Name, value);
		}

		public IEnumerable<T> AsEnumerable()
		{
			if(!hasValue)
				return Enumerable.Empty<T>();
			return Seq.FromValue(value);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("value", this.value);
			info.AddValue("hasValue", this.hasValue);
		}
	}
}
