using System;
using System.Text;
using System.Text.RegularExpressions;
using Ranorex.Libs;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// A regular expression operand (conains an expression enclosed within single ticks)
	/// </summary>
	[Serializable]
	public class RegexOperand : ISimpleOperand
	{
		private Regex regex;
		
		/// <summary>
		/// Creates a new <see cref="RegexOperand" />.
		/// </summary>
		/// <param name="expr">the expression text</param>
		/// <param name="isStringLiteral">whether the expression is a string literal</param>
		/// <param name="escapeRegex">Escape regex characters (only relevant if isStringLiteral is false)</param>
		/// <param name="matchFromStart">Match the string from the beginning (considers FromStart-flag, only relevant if isStringLiteral is false)</param>
		public RegexOperand(string expr, bool isStringLiteral, bool escapeRegex, bool matchFromStart)
		{
			SetValue(expr, isStringLiteral, escapeRegex, matchFromStart);
		}
		
		private RegexOperand(Regex rg)
		{
			this.regex = rg;
		}
		
		/// <summary>
		/// Sets the expression
		/// </summary>
		/// <param name="expr">the expression text</param>
		/// <param name="isStringLiteral">whether the expression is a string literal</param>
		/// <param name="escapeRegex">Escape regex characters (only relevant if isStringLiteral is false)</param>
		/// <param name="matchFromStart">Match the string from the beginning (considers FromStart-flag, only relevant if isStringLiteral is false)</param>
		public void SetValue(string expr, bool isStringLiteral, bool escapeRegex, bool matchFromStart)
		{
			if (expr == null)
				throw new ArgumentNullException("expr");
			expr = StringTools2.FilterTabsAndNewlines(expr);
			if(isStringLiteral) {
				//strip off ticks and escape chars
				expr = expr.Substring(1, expr.Length - 2);
				expr = RxPath.Unescape(expr);
			}
			else {
				if(escapeRegex) {
					expr = Regex.Escape(expr);
				}
				if(matchFromStart) {
					expr = '^' + expr;
				}
			}
			
			regex = new Regex(expr);
		}
		
		/// <summary>
		/// Gets the regex string.
		/// </summary>
		/// <returns>the regex string</returns>
		public string GetRegexString()
		{
			return regex.ToString();
		}
		
		/// <summary>
		/// Tests whether the given text matches the value of this operand.
		/// </summary>
		/// <param name="text">the text to test</param>
		/// <returns>whether the text matches the expression</returns>
		public bool Matches(string text)
		{
			if(text == null) return false;
			return regex.IsMatch(text);
		}

		public string GetStringValue(Element node, string nodeTestName)
		{
			return regex.ToString();
		}
		
		/// <summary>
		/// Converts this object to it's string representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ToString(false);
		}

		/// <summary>
		/// Converts this object to it's string representation.
		/// </summary>
		/// <param name="resolveVars">Replace variables by their value.</param>
		public string ToString(bool resolveVars)
		{
			StringBuilder sb = new StringBuilder();
			AppendToStringBuilder(sb, resolveVars);
			return sb.ToString();
		}

		/// <summary>
		/// Appends this object to the string builder
		/// </summary>
		/// <param name="sb"></param>
		/// <param name="resolveVars">Replace variables by their value.</param>
		public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
		{
			sb.Append('\'');
			sb.Append(RxPath.Escape(regex.ToString()));
			sb.Append('\'');

		}
		
		/// <summary>
		/// Determines whether the specified object equals this operand.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			RegexOperand op = obj as RegexOperand;
			return op != null && op.regex.ToString().Equals(this.regex.ToString());
		}
		
		/// <summary>
		/// Returns the hash code of this object.
		/// </summary>
		/// <returns>the hash code</returns>
		public override int GetHashCode()
		{
			return regex.ToString().GetHashCode();
		}
		
		/// <summary>
		/// Creates a deep copy of this object.<br/>
		/// The deep copy is independent of this object and all of it's members.<br/>
		/// </summary>
		/// <param name="resolveVariables">
		/// Replace all variable references in the deep copy by their literal equivalents.<br/>
		/// </param>
		/// <param name="newOwner">
		/// Will be used as the 'Owner' of the deep copy.<br/>
		/// If set to <c>null</c>, this <see cref="RxPath" />'s 'Owner' will be used.<br/>
		/// See also <see cref="RxPath.Owner" />.<br/>
		/// </param>
		/// <returns>the deep copy of the operand</returns>
		public ISimpleOperand CreateDeepCopy(bool resolveVariables, RxPath newOwner)
		{
			return new RegexOperand(regex);
		}
	}
}
