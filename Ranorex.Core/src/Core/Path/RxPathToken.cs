/*
 * Holds one lexed token of a select path with its source span, and supplies static lookup tables
 * for error reporting: a readable name per token type, the literal spellings of keyword and
 * operator tokens, and the token types allowed to come next. IsTokenInPredicate scans the token
 * list to decide whether a position sits inside square brackets, which selects the follow set used
 * for identifiers. The tables are independent switches, so a new token type has to be added to
 * each one to be named, spelled and given followers.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// Represents a single token in a select path. This is an internal type.
	/// </summary>
	public class RxPathToken
	{
		/// <summary>
		/// Create new generic token.
		/// </summary>
		public RxPathToken(PathTokenType type, int start, int end, string text)
		{
			// Start and End are both inclusive character indices into the source string; Length
			// depends on that.
			Start = start;
			End = end;
			Text = text;
			Type = type;
		}

		/// <summary>
		/// Begin position in source string
		/// </summary>
		public int Start { get; protected set; }
		/// <summary>
		/// End position in source string
		/// </summary>
		public int End { get; protected set; }
		/// <summary>
		/// Length of token in source string
		/// </summary>
		public int Length {
			// End is inclusive, hence the + 1: a token spanning indices 3 to 5 has length 3, and a
			// one-character token has Start equal to End and length 1.
			get{ return End + 1 - Start; }
		}

		/// <summary>
		/// Token's string representation
		/// </summary>
		public string Text { get; protected set; }
		/// <summary>
		/// Kind of token; DisplayName and all the static lookups below are keyed by this value.
		/// </summary>
		public PathTokenType Type { get; protected set; }

		/// <summary>
		/// String representation for error messages
		/// </summary>
		public string DisplayName {
			get{ return GetDisplayNameForTokenType(Type); }
		}

		/// <summary>
		/// Converts a token type to a string representation.
		/// </summary>
		/// <param name="tt">The TokenType.</param>
		public static string GetDisplayNameForTokenType( PathTokenType tt ) {
			// Punctuation tokens are shown by their literal spelling and the rest by a
			// description, since these names end up in error text.
			switch( tt ) {
				case PathTokenType.End: return "end of line";
				case PathTokenType.FuncId: return "function name";
				case PathTokenType.Id: return "identifier";
				case PathTokenType.Integer: return "integer value";
				case PathTokenType.LBrace: return "(";
				case PathTokenType.LBracket: return "[";
				case PathTokenType.NodeTestNode: return "node()";
				case PathTokenType.RBrace: return ")";
				case PathTokenType.RBracket: return "]";
				case PathTokenType.Sep: return "/";
				case PathTokenType.StepAll: return "*";
				case PathTokenType.StepParent: return "..";
				case PathTokenType.StepSelf: return ".";
				case PathTokenType.StringLiteral: return "string value";
				// WeakOp falls through, so both operator kinds share one display name.
				case PathTokenType.WeakOp:
				case PathTokenType.StrongOp: return "operator";
				case PathTokenType.AttributePrefix: return "@";
				case PathTokenType.AxisChild: return "child";
				case PathTokenType.AxisDesc: return "descendant";
				case PathTokenType.AxisParent: return "parent";
				case PathTokenType.AxisAncestor: return "ancestor";
				case PathTokenType.AxisAncestorOrSelf: return "ancestor-or-self";
				case PathTokenType.AxisDescOrSelf: return "descendant-or-self";
				case PathTokenType.AxisFollowSibling: return "following-sibling";
				case PathTokenType.AxisPrecSibling: return "preceding-sibling";
				case PathTokenType.AxisSelf: return "self";
				case PathTokenType.AxisSep: return "::";
			}

			// Types with no case here, such as FullTextPrefix and UidPrefix, get this placeholder.
			return "??";
		}
		/// <summary>
		/// Returns the literal string values for tokens that are keywords or operators.
		/// </summary>
		/// <param name="tt">The TokenType.</param>
		public static string[] GetValuesForTokenType(PathTokenType tt){
			// Callers must tell null from empty: null marks tokens whose text is free-form
			// (identifiers, string literals, integers, function names, end), while an empty array
			// comes only from types with no case here.
			switch ( tt ){
				case PathTokenType.LBrace: return new string[] {"("};
				case PathTokenType.LBracket: return new string[] { "[" };
				case PathTokenType.NodeTestNode: return new string[] { "node()" };
				case PathTokenType.RBrace: return new string[] { ")" };
				case PathTokenType.RBracket: return new string[] { "]" };
				case PathTokenType.Sep: return new string[] { "/" };
				case PathTokenType.StepAll: return new string[] { "*" };
				case PathTokenType.StepParent: return new string[] { ".." };
				case PathTokenType.StepSelf: return new string[] { "." };
				// StrongOp has several spellings, including two-character ones such as "!=" and
				// "<=" alongside their one-character prefixes.
				case PathTokenType.StrongOp: return new string[] { "=", "~", "!=", "!~", ">", "<", "<=", ">=" };
				case PathTokenType.WeakOp: return new string[] { "and", "or" };
				case PathTokenType.AttributePrefix: return new string[] {"@"};
				case PathTokenType.FullTextPrefix: return new string[] {"?"};
				case PathTokenType.UidPrefix: return new string[] {"#"};
				case PathTokenType.AxisChild: return new string[] { "child" };
				case PathTokenType.AxisDesc: return new string[] { "descendant" };
				case PathTokenType.AxisParent: return new string[] { "parent" };
				case PathTokenType.AxisAncestor: return new string[] { "ancestor" };
				case PathTokenType.AxisAncestorOrSelf: return new string[] { "ancestor-or-self" };
				case PathTokenType.AxisDescOrSelf: return new string[] { "descendant-or-self" };
				case PathTokenType.AxisFollowSibling: return new string[] { "following-sibling" };
				case PathTokenType.AxisPrecSibling: return new string[] { "preceding-sibling" };
				case PathTokenType.AxisSelf: return new string[] { "self" };
				case PathTokenType.AxisSep: return new string[] { "::" };
				case PathTokenType.End:
				case PathTokenType.StringLiteral:
				case PathTokenType.Id:
				case PathTokenType.Integer:
				case PathTokenType.FuncId: return null;
				default: return Array.Empty<string>();
			}
		}

		/// <summary>
		/// Gets a list of allowed follow-up tokens for the given token type. The following set
		/// is used for error reporting.
		/// </summary>
		/// <param name="tt">The TokenType.</param>
		/// <param name="inPredicate">Flag which determines if the follow set calculation should be done within a predicate or not.</param>
		public static IList<PathTokenType> GetFollowSetForTokenType(PathTokenType tt, bool inPredicate) {
			// Each call builds a new list, so callers may change the result without affecting
			// later calls; End and any type without a case get an empty list, meaning nothing may
			// follow.
			switch( tt ) {
				case PathTokenType.End:
					return new List<PathTokenType>();

				case PathTokenType.FuncId:
					return new List<PathTokenType>(){PathTokenType.StrongOp};

				// Only identifiers depend on context: inside a predicate an identifier must be
				// followed by a comparison operator, outside it by a predicate bracket, a
				// full-text prefix or a separator.
				case PathTokenType.Id:
					if (inPredicate) {
						return new List<PathTokenType>() { PathTokenType.StrongOp };
					} else {
						return new List<PathTokenType>() { PathTokenType.LBracket, PathTokenType.FullTextPrefix, PathTokenType.Sep };
					}

				case PathTokenType.Integer:
					return new List<PathTokenType>() { PathTokenType.RBrace, PathTokenType.RBracket, PathTokenType.WeakOp };

				case PathTokenType.LBrace:
					return new List<PathTokenType>() { PathTokenType.FuncId, PathTokenType.Id, PathTokenType.AttributePrefix };

				case PathTokenType.LBracket:
					return new List<PathTokenType>() { PathTokenType.AttributePrefix, PathTokenType.FuncId, PathTokenType.Id, PathTokenType.LBrace, PathTokenType.Integer, PathTokenType.FullTextPrefix, PathTokenType.UidPrefix };

				case PathTokenType.NodeTestNode:
					return new List<PathTokenType>(){ PathTokenType.LBracket, PathTokenType.Sep };

				case PathTokenType.RBrace:
					return new List<PathTokenType>() { PathTokenType.WeakOp, PathTokenType.RBrace };

				case PathTokenType.RBracket:
					return new List<PathTokenType>() { PathTokenType.Sep, PathTokenType.LBracket };

				// After a separator any step form may come, including another separator, so two
				// separators in a row are accepted.
				case PathTokenType.Sep:
					return new List<PathTokenType>(){
						PathTokenType.Id,
						PathTokenType.StepAll,
						PathTokenType.StepParent,
						PathTokenType.StepSelf,
						PathTokenType.Sep,
						PathTokenType.AxisAncestor,
						PathTokenType.AxisAncestorOrSelf,
						PathTokenType.AxisChild,
						PathTokenType.AxisDesc,
						PathTokenType.AxisDescOrSelf,
						PathTokenType.AxisFollowSibling,
						PathTokenType.AxisParent,
						PathTokenType.AxisPrecSibling,
						PathTokenType.AxisSelf
					};

				case PathTokenType.StepAll:
					return new List<PathTokenType>() { PathTokenType.LBracket, PathTokenType.Sep };

				case PathTokenType.StepParent:
					return new List<PathTokenType>() { PathTokenType.LBracket, PathTokenType.Sep };

				case PathTokenType.StepSelf:
					return new List<PathTokenType>() { PathTokenType.LBracket, PathTokenType.Sep };

				case PathTokenType.StringLiteral:
					return new List<PathTokenType>() { PathTokenType.RBracket, PathTokenType.WeakOp, PathTokenType.RBrace };

				case PathTokenType.StrongOp:
					return new List<PathTokenType>() { PathTokenType.StringLiteral, PathTokenType.Integer };

				case PathTokenType.WeakOp:
					return new List<PathTokenType>() { PathTokenType.FuncId, PathTokenType.Id, PathTokenType.AttributePrefix };

				case PathTokenType.AttributePrefix:
					return new List<PathTokenType>() { PathTokenType.Id };

				// Every axis keyword must be followed by the axis separator, and that separator in
				// turn by StepAll, Id or node().
				case PathTokenType.AxisChild:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisDesc:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisParent:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisAncestor:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisAncestorOrSelf:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisDescOrSelf:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisFollowSibling:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisPrecSibling:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisSelf:
					return new List<PathTokenType>() { PathTokenType.AxisSep };

				case PathTokenType.AxisSep:
					return new List<PathTokenType>() {
						PathTokenType.StepAll,
						PathTokenType.Id,
						PathTokenType.NodeTestNode
					};

				default:
					return new List<PathTokenType>();
			}
		}

		/// <summary>
		/// Queries the token list after the specified token has been consumed to determine if we're
		/// currently inside a predicate.
		/// </summary>
		/// <param name="tokens">The tokens.</param>
		/// <param name="index">The index of the current token.</param>
		public static bool IsTokenInPredicate( IList<RxPathToken> tokens, int index ) {
			// The flag reflects the last bracket seen before index, and nesting is not counted:
			// for tokens /, a, [, @, x and index 4 the [ at position 2 makes the result true,
			// while for tokens [, [, ] the result after the ] is false.
			bool inPredicate = false;
			// index is exclusive and must not exceed the list's count, or the indexer throws.
			for( int i = 0; i < index; ++i ) {
				if (tokens[i].Type == PathTokenType.LBracket) {
                    inPredicate = true;
                }
				if( tokens[ i ].Type == PathTokenType.RBracket ) {
					inPredicate = false;
				}
			}
			return inPredicate;
		}

		#region Overrides

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString() {
			// Produces text such as {Id 0,2  = 'abc'}, with the two spaces before the equals sign.
			return "{"+Type.ToString() + " " + Start.ToString() + "," + End.ToString() + "  = '" + Text + "'}";
		}
    }
	#endregion
}
