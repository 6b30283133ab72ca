// Stand-in of the IDE framework's build feedback sink (ICSharpCode.SharpDevelop, not served): where a pre-build step reports its errors and its end.
namespace ICSharpCode.SharpDevelop.Project
{
    public interface IBuildFeedbackSink
    {
        void ReportError(BuildError error);

        void PreBuildDone(bool success);
    }
}
