/*
 * Holds a fixed RxPath value in unescaped form. Evaluation returns the value unchanged, and
 * printing restores the literal syntax: text is quoted and escaped, numbers are written bare.
 */
using System;
using System.Globalization;
using System.Text;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// A constant RxPath operand: a string, integer or double value.
	/// </summary>
	[Serializable]
	public class ConstantOperand : ISimpleOperand
	{
		/// <summary>
		/// Set from the caller's flags. They decide whether the value is printed bare or quoted,
		/// and they are passed on to copies.
		/// </summary>
		private readonly bool isInt;
		private readonly bool isDouble;

		/// <param name="value">The value; a quoted and escaped literal if <paramref name="isStringLiteral"/> is set.</param>
		public ConstantOperand(string value, bool isStringLiteral, bool isInt, bool isDouble)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			// Quotes are stripped and escapes resolved only for a quoted literal of at least two
			// characters, so 'OK' becomes OK. Any other value is kept as given.
			if (isStringLiteral && value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
				value = RxPath.Unescape(value.Substring(1, value.Length - 2));
			StringValue = value;
			this.isInt = isInt;
			this.isDouble = isDouble;
		}

		/// <summary>Gets or sets the (unescaped) value.</summary>
		public string StringValue { get; set; }

		public string GetStringValue(Element node, string nodeTestName)
		{
			return StringValue;
		}

		public override string ToString()
		{
			return ToString(false);
		}

		public string ToString(bool resolveVars)
		{
			var sb = new StringBuilder();
			AppendToStringBuilder(sb, resolveVars);
			return sb.ToString();
		}

		public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
		{
			if (isInt || isDouble)
				sb.Append(StringValue);
			else
				sb.Append('\'').Append(RxPath.Escape(StringValue)).Append('\'');
		}

		public override bool Equals(object obj)
		{
			var other = obj as ConstantOperand;
			return other != null && other.StringValue == StringValue;
		}

		public override int GetHashCode()
		{
			return StringValue.GetHashCode();
		}

		public ISimpleOperand CreateDeepCopy(bool resolveVariables, RxPath newOwner)
		{
			// The value is already unescaped, so it is passed as not a literal. Otherwise a value
			// that itself starts and ends with a quote would be unescaped a second time.
			return new ConstantOperand(StringValue, false, isInt, isDouble);
		}

		internal bool TryGetNumber(out double number)
		{
			// Parses with the invariant culture, so "1.5" reads as one and a half whatever the
			// system locale.
			return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}
	}
}
