/*
 * Finds the AST node whose source range contains a location, inclusive at both ends. EndVisit runs
 * after a node's children, so the first containing node recorded is the innermost one.
 * FoundExpression holds it only when it is an Expression.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Editor;
using Ranorex.Core.Data;
using ICSharpCode.NRefactory.Visitors;

namespace Ranorex.Sharpdevelop
{
	class FindExpressionVisitor : NodeTrackingAstVisitor
	{
		readonly ICSharpCode.NRefactory.Location location;
		
		public FindExpressionVisitor(ICSharpCode.NRefactory.Location location)
		{
			this.location = location;
		}
		
		public Expression FoundExpression { get; private set; }
		
		public INode FoundNode { get; private set; }
		
		protected override void EndVisit(INode node)
		{
			if (FoundNode == null && node.StartLocation <= location && node.EndLocation >= location)
			{
				FoundNode = node;
				FoundExpression = FoundNode as Expression;
			}
		}
	}
}
