namespace Ranorex.Common.Types
{
	using Newtonsoft.Json;
	using Ranorex.Common.Extensions;
	using System;

	/// <summary>Represents a general name which is supposed to identify any item.</summary>
	[System.Diagnostics.DebuggerDisplay("{value}")]
	[JsonConverter(typeof(NameJsonConv))]
	public sealed class Name : IConstrainedValue<Name>, IEquatable<Name>, IComparable<Name>
	{
		private readonly string value;

		/// <summary>Initializes a new instance of the <see cref="Name"/> type.</summary>
		/// <param name="name">The name to represent.</param>
		/// <exception cref="ArgumentNullException">When the name is Null.</exception>
		/// <exception cref="ArgumentException">When the name is Empty.</exception>
		public Name(string name)
		{
			// Null is tested first so that it raises ArgumentNullException rather than the
			// ArgumentException used for blank input.
			if (name is null)
				throw new ArgumentNullException(nameof(name));

			// Text made only of whitespace counts as empty.
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentException(Localization.NameIsEmpty);

			// The name is stored trimmed, so " build " and "build" are equal names and hash alike.
			this.value = name.Trim();
		}

		/// <summary>Gets the managed name value.</summary>
		public string Value => value;

		/// <summary>Explicit conversion from raw string to Name.</summary>
		/// <param name="name">The raw string to convert.</param>
		public static explicit operator Name(string name)
		{
			return new Name(name);
		}

		/// <summary>Explicit conversion from Name to raw string value.</summary>
		/// <param name="name">The Name to convert.</param>
		public static explicit operator string(Name name)
		{
			return name.Value;
		}

		/// <summary>Overriden equality comparison operator.</summary>
		/// <param name="x">The left name.</param>
		/// <param name="y">The right name.</param>
		public static bool operator ==(Name x, Name y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x is null || y is null)
				return false;
			// string == is ordinal and case-sensitive, so "Build" and "build" are different names.
			return x.value == y.value;
		}

		/// <summary>Overriden inequality comparison operator.</summary>
		/// <param name="x">The left name.</param>
		/// <param name="y">The right name.</param>
		public static bool operator !=(Name x, Name y)
		{
			return !(x == y);
		}

		/// <summary>Specifies whether the left name is less than the right name.</summary>
		/// <param name="x">The left name to compare.</param>
		/// <param name="y">The right name to compare.</param>
		public static bool operator <(Name x, Name y)
		{
			if (x == y || y is null)
				return false;
			return x is null || x.CompareTo(y) < 0;
		}

		/// <summary>Specifies whether the left name is greater than the right name.</summary>
		/// <param name="x">The left name to compare.</param>
		/// <param name="y">The right name to compare.</param>
		public static bool operator >(Name x, Name y)
		{
			if ( x == y || x is null )
				return false;
			return y is null || x.CompareTo(y) > 0;
		}

		/// <summary>Compares the current instance with another name.</summary>
		/// <param name="other">The other name to compare.</param>
		public int CompareTo(Name other)
		{
			// string.CompareTo uses the current culture's rules, so the order of names can vary by
			// culture.
			return other is null ? 1 : value.CompareTo(other.value);
		}

		/// <summary>Indicates whether the current instance is Equal to another instance of the same type.</summary>
		/// <param name="other">The other name to compare.</param>
		public bool Equals(Name other)
		{
			return this == other;
		}

		///<inheritdoc/>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || (obj is Name name && this == name);
		}

		/// <summary>Serves as a hash function for a particular type.</summary> 
		/// <returns>A hash code for the current <see cref="Name"/>.</returns>
		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		/// <summary>Returns a string that represents the current name.</summary> 
		public override string ToString()
		{
			return value;
		}

		/// <summary>
		/// JSON conversion allowing to read/write <see cref="Name"/>s from/to JSON.
		/// </summary>
		private sealed class NameJsonConv : JsonTypeConverter<Name, string>
		{
			protected override string ToJson(Name obj)
			{
				return obj.value;
			}

			protected override Name ToObj(string json)
			{
				// Reads use the constructor, so JSON values are trimmed, and blank or null values
				// throw.
				return new Name(json);
			}
		}
	}
}
