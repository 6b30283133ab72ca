// Stand-in of the IDE framework's templates (ICSharpCode.SharpDevelop.Internal.Templates, not served): a new-file template
namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class FileTemplate
    {
    }
}
