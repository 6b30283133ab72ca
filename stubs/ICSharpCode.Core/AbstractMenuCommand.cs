// Stand-in of the IDE framework's menu command base (ICSharpCode.Core, not served).
namespace ICSharpCode.Core
{
    public abstract class AbstractMenuCommand : AbstractCommand
    {
    }
}
