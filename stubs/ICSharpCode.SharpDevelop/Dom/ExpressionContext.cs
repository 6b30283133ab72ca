// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the kind of place an expression stands in.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class ExpressionContext
    {
        public static readonly ExpressionContext Default = new ExpressionContext("Default");

        ExpressionContext(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
