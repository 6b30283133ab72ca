/*
 * Typed TestRail identifiers: an int value paired with a kind, with one sealed subclass per kind.
 * The text form is a one-letter kind prefix followed by the number, so a case with id 42 prints as
 * "C42", and Parse reverses it. The JSON converter uses both directions. Equality compares value
 * and kind. The To...Id methods narrow a general id to a specific subclass and throw when the kind
 * does not match.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
	using System;
	using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;
	using Ranorex.Integrations.TestRail.Core.Resources;
	using Ranorex.Common.Data;

	[JsonConverter(typeof(TestRailIdJsonConverter))]
	internal abstract class TestRailId : IEquatable<TestRailId>
	{
		#region types

		internal enum IdType
		{
			Project,
			Suite,
			Plan,
			Section,
			Case,
			Run,
			/// <summary>
			/// invalid id type used as a default value
			/// </summary>
			Invalid
		}

		#endregion

		#region fields

		/// <summary>
		/// The kind decides the text prefix, equality and which narrowing conversion succeeds.
		/// </summary>
		private readonly IdType type;

		#endregion

		#region properties

		public int Value { get; }

		#endregion

		#region constructors 

		protected TestRailId(int id, IdType type)
		{
			this.Value = id;
			this.type = type;
		}

		#endregion

		#region methods

		public static TestRailId Parse(string input)
		{
			// "C42" yields a TestRailCaseId with value 42, and an unknown first letter yields
			// TestRailInvalidId. An empty string throws on input[0], and a non-numeric rest throws
			// from int.Parse.
			return CreateTestRailId(input[0], int.Parse(input.Substring(1)));
		}

		public static bool operator ==(TestRailId obj1, TestRailId obj2)
		{
			// Two nulls are equal; a null and a non-null id are not.
			if ((object)obj1 == null)
			{
				return (object)obj2 == null;
			}

			return obj1.Equals(obj2);
		}

		public static bool operator !=(TestRailId obj1, TestRailId obj2)
		{
			return !(obj1 == obj2);
		}

		public TestRailProjectId ToTestRailProjectId()
		{
			// Checks the stored kind; the result is a new instance carrying the same value.
			if (type != IdType.Project)
			{
				throw new InvalidCastException(
					string.Format(ExceptionLocalization.IdConversionInvalid2A, type, nameof(TestRailProjectId)));
			}

			return new TestRailProjectId(Value);
		}

		public TestRailSuiteId ToTestRailSuiteId()
		{
			if (type != IdType.Suite)
			{
				throw new InvalidCastException(
					string.Format(ExceptionLocalization.IdConversionInvalid2A, type, nameof(TestRailSuiteId)));
			}

			return new TestRailSuiteId(Value);
		}

		public TestRailCaseId ToTestRailCaseId()
		{
			if (type != IdType.Case)
			{
				throw new InvalidCastException(
					string.Format(ExceptionLocalization.IdConversionInvalid2A, type, nameof(TestRailCaseId)));
			}

			return new TestRailCaseId(Value);
		}

		public TestRailSectionId ToTestRailSectionId()
		{
			if (type != IdType.Section)
			{
				throw new InvalidCastException(
					string.Format(ExceptionLocalization.IdConversionInvalid2A, type, nameof(TestRailSectionId)));
			}

			return new TestRailSectionId(Value);
		}

		public TestRailRunId ToTestRailRunId()
		{
			if (type != IdType.Run)
			{
				throw new InvalidCastException(
					string.Format(ExceptionLocalization.IdConversionInvalid2A, type, nameof(TestRailRunId)));
			}

			return new TestRailRunId(Value);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as TestRailId);
		}

		public bool Equals(TestRailId other)
		{
			// The same number with different kinds differs, so "C5" and "S5" are not equal.
			return other != null && (Value == other.Value && type == other.type);
		}

		public override int GetHashCode()
		{
			// Hashes the same two fields that Equals compares, so equal ids get equal hash codes.
			return HashHelper.HashCode(Value, type);
		}

		public override string ToString()
		{
			return $@"{TestRailId.GetTypeChar(type)}{Value}";
		}

		#endregion

		#region private methods
		
		private static string GetTypeChar(IdType type)
		{
			switch (type)
			{
				case IdType.Project:
					return @"P";
				case IdType.Suite:
					return @"S";
				case IdType.Plan:
					return @"M";
				case IdType.Section:
					return @"G";
				case IdType.Case:
					return @"C";
				case IdType.Run:
					return @"R";
			}

			// The Invalid kind falls through to here, so TestRailInvalidId prints as "X-1".
			return @"X";
		}

		/// <summary>
		/// Inverse of GetTypeChar. "X" and any unlisted letter map to TestRailInvalidId, so "X-1"
		/// parses back to an equal invalid id.
		/// </summary>
		private static TestRailId CreateTestRailId(char typeChar, int id)
		{
			switch (typeChar)
			{
				case 'P':
					return new TestRailProjectId(id);
				case 'S':
					return new TestRailSuiteId(id);
				case 'M':
					return new TestRailPlanId(id);
				case 'G':
					return new TestRailSectionId(id);
				case 'C':
					return new TestRailCaseId(id);
				case 'R':
					return new TestRailRunId(id);
				default:
					return new TestRailInvalidId();
			}
		}
		
		#endregion
	}
}
