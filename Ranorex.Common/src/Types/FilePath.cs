using System;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Types
{
	/// <summary>
	/// Represents a file path (including path and file name).
	/// </summary>
	[JsonConverter(typeof(FilePathJsonConv))]
	public sealed class FilePath : IConstrainedValue<FilePath>, IEquatable<FilePath>, IComparable<FilePath>
	{
		/// <summary>
		/// Exactly one field is non-null, depending on which constructor was used.
		/// </summary>
		private readonly AbsoluteFilePath absolute;
		private readonly RelativeFilePath relative;

		/// <summary>
		/// Provides standard access to the file system I/O operations.
		/// </summary>
		private static IFileSystemService FileSysIO => BaseServiceFactory.CreateFileSystemIO();

		/// <summary>
		/// Constructor that takes an absolute file path.
		/// </summary>
		/// <param name="absoluteFilePath">The absolute file path.</param>
		public FilePath(AbsoluteFilePath absoluteFilePath)
		{
			absolute = absoluteFilePath.CheckNotNull("absoluteFilePath");
			relative = null;
		}

		/// <summary>
		/// Constructor that takes a relative file path.
		/// </summary>
		/// <param name="relativeFilePath">The relative file path.</param>
		public FilePath(RelativeFilePath relativeFilePath)
		{
			absolute = null;
			relative = relativeFilePath.CheckNotNull("relativeFilePath");
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		public string Value { get { return StringRep; } }

		/// <summary>
		/// Returns whether this path is absolute.
		/// </summary>
		public bool IsAbsolute
		{
			get { return absolute != null; }
		}

		/// <summary>
		/// Returns whether this path is an relative.
		/// </summary>
		public bool IsRelative
		{
			get { return !IsAbsolute; }
		}

		private string StringRep
		{
			get { return IsAbsolute ? absolute.Value : relative.Value; }
		}

		/// <summary>
		/// Creates a file path from the string representation.
		/// </summary>
		/// <param name="filePath">The file path to create.</param>
		public static FilePath FromString(string filePath)
		{
			filePath.CheckNotNull("filePath");

			// Unlike DirPath, no separator is appended. The fixed string goes straight to the root
			// test and then to the absolute or relative parser.
			var okFilePath = filePath.FixPathString();
			return PathRoot.IsRooted(okFilePath) 
				? new FilePath(AbsoluteFilePath.FromString(okFilePath))
				: new FilePath(RelativeFilePath.FromString(okFilePath));
		}

		/// <summary>
		/// Constructs a FilePath from a string.
		/// </summary>
		/// <param name="filePath">The string to convert.</param>
		public static explicit operator FilePath(string filePath)
		{
			return FromString(filePath);
		}

		/// <summary>
		/// Converts a FilePath to a string.
		/// </summary>
		/// <param name="filePath">The path to convert.</param>
		public static explicit operator string(FilePath filePath)
		{
			return filePath.StringRep;
		}

		/// <summary>
		/// Returns whether the file paths are equal.
		/// </summary>
		/// <param name="x">The file path to compare.</param>
		/// <param name="y">The file path to compare.</param>
		public static bool operator ==(FilePath x, FilePath y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x is null || y is null)
				return false;
			// Once the kinds match, the unused field is null on both sides. Comparing both fields
			// therefore amounts to comparing the held path.
			return (x.IsAbsolute == y.IsAbsolute) && 
				   ((x.absolute == y.absolute) && (x.relative == y.relative));
		}

		/// <summary>
		/// This operator returns whether the file paths are different.
		/// </summary>
		/// <param name="x">The file path to compare.</param>
		/// <param name="y">The file path to compare.</param>
		public static bool operator !=(FilePath x, FilePath y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Returns whether the first file path is less than the second.
		/// </summary>
		/// <param name="x">The file path to compare.</param>
		/// <param name="y">The file path to compare.</param>
		public static bool operator <(FilePath x, FilePath y)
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
		public static bool operator >(FilePath x, FilePath y)
		{
			if ( x == y || x is null )
				return false;
			return y is null || x.CompareTo(y) > 0;
		}

		/// <summary>
		/// Returns an integer that indicates whether this instance precedes,
		/// follows, or appears in the same position in the sort order as
		/// the specified file path object.
		/// </summary>
		/// <param name="other">The file path object to compare with
		/// this instance.</param>
		public int CompareTo(FilePath other)
		{
			// string.CompareTo uses the current culture's rules, so the sort order can differ
			// between cultures.
			return other is null ? 1 : StringRep.CompareTo(other.StringRep);
		}

		/// <inheritdoc/>
		public bool Equals(FilePath other)
		{
			return this == other;
		}

		///<inheritdoc/>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || (obj is FilePath path && this == path);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			// Equal FilePaths hold inner paths of the same kind, so delegating keeps the hash in
			// step with ==.
			return IsAbsolute ? absolute.GetHashCode()
							  : relative.GetHashCode();
		}

		/// <summary>
		/// Gets the string representation of this file path.
		/// </summary>
		public override string ToString()
		{
			return StringRep;
		}

		/// <summary>
		/// Returns an expanded version ot this file path that includes
		/// all elements. E.g. "." and "..".
		/// <para>
		/// If this path is already absolute, it simply returns itself.
		/// </para>
		/// </summary>
		public AbsoluteFilePath ToAbsolute()
		{
			// A relative path is resolved against the current directory at call time, so the
			// result follows later changes of the working directory.
			return !IsAbsolute
				? (FileSysIO.Directory.GetCurrentDirectory() / relative)
				: absolute;
		}

		/// <summary>
		/// Returns an expanded version ot this file path that includes
		/// all elements. E.g. "." and "..".
		/// <para>
		/// If this path is already absolute, it simply returns itself.
		/// </para>
		/// </summary>
		/// <param name="basePath">Gives the base path used
		/// when resolving a relative private path.</param>
		public AbsoluteFilePath ToAbsolute(AbsoluteDirPath basePath)
		{
			// Here a relative path is resolved under the given directory instead of the process's
			// current one.
			return !IsAbsolute
				? (basePath / relative)
				: absolute;
		}

		/// <summary>
		/// JSON conversion allowing to read/write <see cref="FilePath"/>s from/to JSON.
		/// </summary>
		private sealed class FilePathJsonConv : JsonTypeConverter<FilePath, string>
		{
			protected override string ToJson(FilePath obj)
			{
				return obj.Value;
			}

			/// <summary>
			/// Reads go through FromString, so a JSON null is rejected by the not-null check.
			/// </summary>
			protected override FilePath ToObj(string json)
			{
				return FromString(json);
			}
		}
	}
}
