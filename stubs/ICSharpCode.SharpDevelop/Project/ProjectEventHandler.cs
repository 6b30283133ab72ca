// Stand-in of the IDE framework's project event handler (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public delegate void ProjectEventHandler(object sender, ProjectEventArgs e);
}
