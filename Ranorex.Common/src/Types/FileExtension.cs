using System;
using Newtonsoft.Json;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
	/// <summary>
	/// Represents a file extension out of the file system (includes the ".").
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{value}")]
	[JsonConverter(typeof(FileExtensionJsonConv))]
	public sealed class FileExtension : IConstrainedValue<FileExtension>, IEquatable<FileExtension>, IComparable<FileExtension>
	{
		/// <summary>
		/// This character is used to separate the file name and the extension in a file path.
		/// </summary>
		internal const char ExtensionSeparatorChar = '.';

		/// <summary>
		/// This string is used to separate the file name and the extension in a file path.
		/// </summary>
		internal const string ExtensionSeparator = ".";

		/// <summary>
		/// Holds either the empty string or a dot followed by text with no further dot, as enforced
		/// by the constructor.
		/// </summary>
		private readonly CIString value;

		/// <summary>
		/// A no-extension.
		/// </summary>
		public static readonly FileExtension NoExtension = new FileExtension(((CIString)string.Empty));

		/// <summary>
		/// .dll
		/// </summary>
		public static readonly FileExtension Assemblies = new FileExtension(new CIString(".dll"));

		/// <summary>
		/// .csv
		/// </summary>
		public static readonly FileExtension CSV = new FileExtension(new CIString(".csv"));

		/// <summary>
		/// .msi
		/// </summary>
		public static readonly FileExtension MSI = new FileExtension(new CIString(".msi"));

		/// <summary>
		/// Initializes the FileExtension object.
		/// </summary>
		/// <param name="fileExtension">The string.</param>
		public FileExtension(CIString fileExtension)
		{
			fileExtension.CheckNotNull("fileExtension");

			// The empty string stands for "no extension" (see NoExtension) and skips the format
			// check.
			if (fileExtension != (CIString)String.Empty)	// no extension is okay
			{
				// Rejects input without a leading dot ("txt") and input with a second dot after
				// the first (".tar.gz"). A lone "." passes.
				if (!fileExtension.Value.StartsWith(ExtensionSeparator) || fileExtension.Value.IndexOf(ExtensionSeparatorChar, 1) >= 1)
					throw new ArgumentException(String.Format(Localization.FileExtensionInvalidBecauseMissingSeparator1A, fileExtension));
			}

			value = fileExtension;
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		public string Value { get { return value.Value; } }

		/// <summary>
		/// Gets the extension's value without the extension separator (i.e. without the dot).
		/// </summary>
		public string ValueWithoutSeparator { get { return value.Value == string.Empty ? string.Empty : value.Value.Substring(1); } }

		/// <summary>
		/// Constructs a FileExtension from a string.
		/// </summary>
		/// <param name="fileExtension">The string to convert.</param>
		public static explicit operator FileExtension(string fileExtension)
		{
			return FromString(fileExtension);
		}

		/// <summary>
		/// Converts a FileExtension to a string.
		/// </summary>
		/// <param name="fileExtension">FileExtension to convert.</param>
		public static explicit operator string(FileExtension fileExtension)
		{
			return fileExtension.Value;
		}

		/// <summary>
		/// Checks for equality.
		/// </summary>
		/// <param name="x">First FileExtension to compare.</param>
		/// <param name="y">Second FileExtension to compare.</param>
		public static bool operator ==(FileExtension x, FileExtension y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x is null || y is null)
				return false;
			return x.value == y.value;
		}

		/// <summary>
		/// Checks for unequality.
		/// </summary>
		/// <param name="fe1">First FileExtension to compare.</param>
		/// <param name="fe2">Second FileExtension to compare.</param>
		/// <returns></returns>
		public static bool operator !=(FileExtension fe1, FileExtension fe2)
		{
			return !(fe1 == fe2);
		}

		/// <summary>
		/// Checks for inequality.
		/// </summary>
		/// <param name="x">First FileExtension to compare.</param>
		/// <param name="y">Second FileExtension to compare.</param>
		public static bool operator <(FileExtension x, FileExtension y)
		{
			// Null sorts before every non-null extension, matching CompareTo returning 1 for a
			// null argument.
			if (x == y || y is null)
				return false;
			return x is null || x.CompareTo(y) < 0;
		}

		/// <summary>
		/// Checks for inequality.
		/// </summary>
		/// <param name="x">First FileExtension to compare.</param>
		/// <param name="y">Second FileExtension to compare.</param>
		public static bool operator >(FileExtension x, FileExtension y)
		{
			if ( x == y || x is null )
				return false;
			return y is null || x.CompareTo(y) > 0;
		}

		/// <summary>
		/// Create <see cref="FileExtension"/> of it's string representation.
		/// </summary>
		/// <param name="fileExtension">The string representing an
		/// extension. I.e. starting with a dot.</param>
		public static FileExtension FromString(string fileExtension)
		{
			// A missing dot is added, so "csv" and ".csv" give the same extension. An empty string
			// stays empty and becomes a no-extension value. "tar.gz" becomes ".tar.gz" and still
			// fails in the constructor.
			return new FileExtension(new CIString((fileExtension.Length > 0)
				? fileExtension.EnsureStartsWith(ExtensionSeparator)
				: fileExtension));
		}

		/// <summary>
		/// Returns an integer that indicates whether this instance precedes,
		/// follows, or appears in the same position in the sort order as
		/// the specified fileExtension object.
		/// </summary>
		/// <param name="other">The fileExtension object to compare with
		/// this instance.</param>
		public int CompareTo(FileExtension other)
		{
			return other is null ? 1 : value.CompareTo(other.value);
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of
		/// the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(FileExtension other)
		{
			return this == other;
		}

		///<inheritdoc/>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || (obj is FileExtension extension && this == extension);
		}

		/// <summary>
		/// Serves as a hash function for a particular
		/// type. 
		/// </summary> 
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		/// <summary>
		/// Returns this FileExtension as a string.
		/// </summary>
		public override string ToString()
		{
			return value.Value;
		}

		/// <summary>
		/// JSON conversion allowing to read/write <see cref="FileExtension"/>s from/to JSON.
		/// </summary>
		private sealed class FileExtensionJsonConv : JsonTypeConverter<FileExtension, string>
		{
			protected override string ToJson(FileExtension obj)
			{
				// The stored text is written including the dot. FromString reads it back, so a
				// JSON value of "csv" is also accepted.
				return (string)obj.value;
			}

			protected override FileExtension ToObj(string json)
			{
				return FromString(json);
			}
		}
	}
}
