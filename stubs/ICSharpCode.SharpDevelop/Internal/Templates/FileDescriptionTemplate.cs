// Stand-in of the IDE framework's templates (ICSharpCode.SharpDevelop.Internal.Templates, not served): one file of a template
namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class FileDescriptionTemplate
    {
    }
}
