/*
 * Finds the expression at the caret in an editor document and resolves it to a member, type or
 * namespace name. It then pairs that name with the resource set looked up for it. Resolve loops
 * over the text. If nothing is found at the caret, it steps right along the same line. If it lands
 * on a string literal, it moves the caret before the literal and tries once more in recursion
 * mode. TryResolve turns the parsed expression into a name. CaretExpressionResult carries the
 * low-level resolve result along with the name.
 */
namespace Ranorex.Addins;

using ICSharpCode.Core;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using Hornung.ResourceToolkit;
using Hornung.ResourceToolkit.Resolver;
using System;

/// <summary>
/// Resolves the expression at column.
/// </summary>
internal class CaretExpressionResolver : NRefactoryResourceResolver {

	protected override ResourceResolveResult Resolve(string fileName, IDocument document, int caretLine,
													 int caretColumn, int caretOffset, char? charTyped)
	{
		var expressionFinder = ResourceResolverService.GetExpressionFinder(fileName);
		if (expressionFinder == null) {
			return null;
		}

		ExpressionResult result;
		Expression expr;
		// Set once a string literal was found; in that mode, finding no expression or another
		// literal ends the search with null.
		var recursion = false;
		while (true) {
			result = expressionFinder.FindFullExpression(document.Text, caretOffset);
			if (result.Expression == null) {
				if (recursion) {
					return null;
				}
				caretOffset++;
				if (document.GetLineForOffset(caretOffset).LineNumber != caretLine + 1) {
					return null;
				}

				continue;
			}

			// Take the found region's start as the position, converting its one-based line and
			// column to the zero-based values kept in caretLine and caretColumn.
			if (!result.Region.IsEmpty) {
				caretLine = result.Region.BeginLine - 1;
				caretColumn = result.Region.BeginColumn - 1;
			}

			// The parser takes one-based coordinates, hence the +1 on both.
			expr = NRefactoryAstCacheService.ParseExpression(fileName, result.Expression, caretLine + 1, caretColumn + 1);
			if (expr == null) {
				// Expression could not be parsed
				return null;
			}
			if (expr is PrimitiveExpression primitiveExpression) {
				if (!(primitiveExpression.Value is string)) {
					return null;
				}

				if (recursion) {
					// This is already the recursion, a string literal that has been found as a newly resolved
					// initializer expression. That is not supported, unfortunately, so abort.
					return null;
				}

				if (!result.Region.IsEmpty) {
					// Place the offset two characters before the region's start; a negative result
					// means the literal begins within the first two characters of the document.
					caretOffset = document.PositionToOffset(result.Region.BeginLine - 1, result.Region.BeginColumn - 1) - 2;
					if (caretOffset < 0) {
						return null;
					}
				} else {
					if (LoggingService.IsTraceEnabled) {
						LoggingService.Trace("ResourceToolkit: NRefactoryResourceResolver: Found string literal, but result region is empty. Trying to infer position from text.");
					}
					// Without a region, look for the last ordinal occurrence of the expression
					// text in the text up to caretOffset plus its length; with caretOffset 50 and
					// an 8-character expression, the first 58 characters are searched, and
					// Math.Min keeps Substring inside the document.
					var resultIndex = document.Text.Substring(0, Math.Min(document.TextLength, caretOffset + result.Expression.Length)).LastIndexOf(result.Expression, StringComparison.Ordinal);
					if (resultIndex == -1) {
						LoggingService.Warn("ResourceToolkit: NRefactoryResourceResolver: Could not find resolved expression in text.");
						// Retry from one character earlier, with recursion still unset.
						caretOffset--;
						continue;
					}

					caretOffset = resultIndex;
				}

				// Caret offset has been adjusted to be inside the string literal's expression.
				// Resolve at the new position. This resolves the field initializer, recursively.
				recursion = true;
				continue;
			}
			// Reached only when a parsed expression is not a primitive, so result and expr hold
			// the expression to resolve.
			break;
		}

		return TryResolve(result, expr, caretLine, caretColumn, fileName, document.Text, expressionFinder,
						  charTyped);
	}

	/// <summary>
	/// A member result yields the member's DotNetName. Any other result with a type yields the
	/// type's fully qualified name, and one without a type yields the namespace name. Any exception
	/// is logged and ends in null, as does a result with no usable name.
	/// </summary>
	private static ResourceResolveResult? TryResolve(ExpressionResult result, Expression expr, int caretLine, int caretColumn,
													 string fileName, string fileContent, IExpressionFinder expressionFinder, char? charTyped)
	{
		try {
			var rr = NRefactoryAstCacheService.ResolveLowLevel(fileName, fileContent, caretLine + 1, caretColumn + 1,
															   null, result.Expression,
															   expr, result.Context);
			if (rr != null)
			{
				string? result_string_value = null;
				var memberRR = rr as MemberResolveResult;
				if (memberRR != null)
				{
					if (memberRR.ResolvedMember != null)
					{
						result_string_value = memberRR.ResolvedMember.DotNetName;
					}
				}
				else
				{
					if (rr.ResolvedType == null)
					{
						var namespaceRR = rr as NamespaceResolveResult;
						if (!string.IsNullOrEmpty(namespaceRR.Name))
						{
							result_string_value = namespaceRR.Name;
						}
					}
					else
					{
						result_string_value = rr.ResolvedType.FullyQualifiedName;
					}
				}

				if (result_string_value != null)
				{
					// The chosen name is used both to look up the resource set and as the key.
					return new CaretExpressionResult(rr, ICSharpCodeCoreResourceResolver.ResolveICSharpCodeCoreResourceSet(result_string_value, fileName), result_string_value);
				}
			}
		} catch (Exception e) {
			LoggingService.Error("could not resolve caret expression result: " + e);
		}

		return null;
	}
}

/// <summary>
/// Passes the calling class and member of the resolve result to the base with null as the third
/// argument, and keeps the whole result in Result.
/// </summary>
internal class CaretExpressionResult : ResourceResolveResult {
	public CaretExpressionResult(ICSharpCode.SharpDevelop.Dom.ResolveResult result, ResourceSetReference setReference, string key)
		: base(result.CallingClass, result.CallingMember, null, setReference, key)
	{
		Result = result;
	}

	public ICSharpCode.SharpDevelop.Dom.ResolveResult Result { get; private set; }
}
