// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a field read from a parsed file.
namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultField : AbstractMember, IField
    {
        public DefaultField(IClass declaringType, string name) : base(declaringType, name)
        {
        }
    }
}
