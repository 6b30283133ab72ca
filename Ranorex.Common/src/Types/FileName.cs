using System;
using Newtonsoft.Json;
using Ranorex.Common.IO;
using Ranorex.Common.Data;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
	/// <summary>
	/// Represents a file name without any path information.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Value}")]
	[JsonConverter(typeof(FileNameJsonConv))]
	public sealed class FileName : ISetExtension, IConstrainedValue<FileName>, IEquatable<FileName>, IComparable<FileName>
	{
		/// <summary>
		/// Taken from the platform once. Both the constructor and FromString reject any of these
		/// characters.
		/// </summary>
		private static readonly char[] InvalidChars = System.IO.Path.GetInvalidFileNameChars();

		/// <summary>
		/// Constructs a FileName with a base name and a file extension.
		/// </summary>
		/// <param name="basename">Basename of the path.</param>
		/// <param name="extension">Extension of the FileName.</param>
		public FileName(CIString basename, FileExtension extension)
		{
			// Only the base name is checked here; the extension arrives already validated by
			// FileExtension.
			var checkedBaseName = basename.Value.CheckNotNull("basename").CheckDoesntContain("basename", InvalidChars);
			Name = new CIString(checkedBaseName);

			Extension = extension;
		}

		/// <summary>
		/// Gets the name without the extension.
		/// </summary>
		public CIString Name { get; }

		/// <summary>
		/// Gets the extension.
		/// </summary>
		public FileExtension Extension { get; }

		/// <summary>
		/// Gets the string.
		/// </summary>
		public string Value { get { return this.Name.Value + Extension.Value; } }

		private string StringRep => $"{Name}{Extension.Value}";

		/// <summary>
		/// Constructs a FileName from a string.
		/// </summary>
		/// <param name="fileName">The string to convert.</param>
		public static explicit operator FileName(string fileName)
		{
			return FromString(fileName);
		}

		/// <summary>
		/// Converts a FileName to a string.
		/// </summary>
		/// <param name="fileName">The FileName to convert.</param>
		public static explicit operator string(FileName fileName)
		{
			return fileName.Value;
		}

		/// <summary>
		/// Returns whether the file paths are equal.
		/// </summary>
		/// <param name="x">The FileName to compare.</param>
		/// <param name="y">The FileName to compare.</param>
		public static bool operator ==(FileName x, FileName y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x is null || y is null)
				return false;
			// Name and extension are compared separately. Name "a.b" with no extension therefore
			// differs from name "a" with ".b", although both have the Value "a.b".
			return x.Name == y.Name &&
				   x.Extension == y.Extension;
		}

		/// <summary>
		/// Checks for unequality.
		/// </summary>
		/// <param name="x">First FileName to compare.</param>
		/// <param name="y">Second FileName to compare.</param>
		public static bool operator !=(FileName x, FileName y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Returns whether the first file path is less than the second.
		/// </summary>
		/// <param name="x">The file path to compare.</param>
		/// <param name="y">The file path to compare.</param>
		public static bool operator <(FileName x, FileName y)
		{
			if (x == y || y is null)
				return false;
			return x is null || x.CompareTo(y) < 0;
		}

		/// <summary>
		/// Returns whether the first file path is greater than the second.
		/// </summary>
		/// <param name="x">The file path to compare.</param>
		/// <param name="y">The file path to compare.</param>
		public static bool operator >(FileName x, FileName y)
		{
			if ( x == y || x is null )
				return false;
			return y is null || x.CompareTo(y) > 0;
		}

		/// <summary>
		/// Creates a FileName by string.
		/// </summary>
		/// <param name="filename">The filename string.</param>
		public static FileName FromString(string filename)
		{
		    // Surrounding whitespace is removed before the checks, so " a.txt " and "a.txt" give
		    // equal names.
		    filename = filename.Trim().CheckNotNull(nameof(filename)).CheckIsReadable(nameof(filename))
                                          .CheckDoesntContain(nameof(filename), InvalidChars);
		    // The last dot splits name from extension, because FileExtension accepts only one dot.
		    // "archive.tar.gz" gives name "archive.tar" and extension ".gz". A name without a dot
		    // gets NoExtension. ".gitignore" gives an empty name and the extension ".gitignore".
		    var extSepIndex = filename.LastIndexOf(FileExtension.ExtensionSeparator);
		    var name = extSepIndex < 0 ? new CIString(filename) : new CIString(filename.Substring(0, extSepIndex));
		    var extension = extSepIndex < 0
		                        ? FileExtension.NoExtension
		                        : new FileExtension((CIString)filename.Substring(extSepIndex));
		    // WithName creates an instance with no extension, and AndExtension then builds a
		    // second instance that carries the real extension.
		    return WithName(name).AndExtension(extension);
		}

		/// <summary>
		/// Starts construction of a FileName with a given base name.
		/// <see cref="ISetExtension"/> implementions can be used to set the
		/// extension for this path.
		/// </summary>
		/// <param name="name">Name part without filename extension.</param>
		public static ISetExtension WithName(CIString name)
		{
			return new FileName(name, FileExtension.NoExtension);
		}

		/// <summary>
		/// Returns an integer that indicates whether this instance precedes,
		/// follows, or appears in the same position in the sort order as
		/// the specified file path object.
		/// </summary>
		/// <param name="other">The file path object to compare with
		/// this instance.</param>
		public int CompareTo(FileName other)
		{
			// Orders by the combined text with culture-sensitive string.CompareTo, not by the two
			// parts that == compares.
			return other is null ? 1 : StringRep.CompareTo(other.StringRep);
		}

		/// <inheritdoc/>
		public bool Equals(FileName other)
		{
			return this == other;
		}

		///<inheritdoc/>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || (obj is FileName fileName && this == fileName);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Combines the same two parts that == compares, so equal names hash alike.
			return HashHelper.HashCode(this.Name.GetHashCode(),
									   Extension.GetHashCode());
		}

		/// <summary>
		/// Returns the string representation of this file name object.
		/// Same as calling <see cref="FileName.Value"/>
		/// </summary>
		public override string ToString()
		{
			return StringRep;
		}

		/// <summary>
		/// This is an explicit interface implementation, so AndExtension can only be called through
		/// the ISetExtension returned by WithName.
		/// </summary>
		FileName ISetExtension.AndExtension(FileExtension extension)
		{
			return new FileName(Name, extension);
		}

	    /// <summary>
		/// JSON conversion allowing to read/write <see cref="FileName"/>s from/to JSON.
		/// </summary>
		private sealed class FileNameJsonConv : JsonTypeConverter<FileName, string>
		{
			protected override string ToJson(FileName obj)
			{
				return obj.Value;
			}

			protected override FileName ToObj(string json)
			{
				return FromString(json);
			}
		}
	}
}
