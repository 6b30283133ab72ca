// Stand-in of the IDE framework's navigation point (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop
{
    public interface INavigationPoint
    {
        string FileName { get; }
        string Description { get; }
        void JumpTo();
    }
}
