// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression found in a text: its text, region and context.
namespace ICSharpCode.SharpDevelop.Dom
{
    public struct ExpressionResult
    {
        public ExpressionResult(string expression, DomRegion region, ExpressionContext context)
        {
            Expression = expression;
            Region = region;
            Context = context ?? ExpressionContext.Default;
        }

        public ExpressionResult(string expression) : this(expression, DomRegion.Empty, ExpressionContext.Default)
        {
        }

        public string Expression { get; set; }

        public DomRegion Region { get; set; }

        public ExpressionContext Context { get; set; }

        public override string ToString() => Expression;
    }
}
