// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the base of the members of a class.
namespace ICSharpCode.SharpDevelop.Dom
{
    public abstract class AbstractMember : AbstractEntity, IMember
    {
        protected AbstractMember(IClass declaringType, string name) : base(declaringType, name)
        {
        }

        public IReturnType ReturnType { get; set; }
    }
}
