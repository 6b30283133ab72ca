// Stand-in of the IDE framework's project property (ICSharpCode.SharpDevelop, not served): something that belongs to a
// project.
namespace ICSharpCode.SharpDevelop.Project
{
    public interface IProjectProperty
    {
        IProject Project { get; }
    }
}
