// Stand-in of the IDE host's command base class (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it).
namespace ICSharpCode.Core
{
    public abstract class AbstractCommand : ICommand
    {
        public virtual object Owner { get; set; }

        public abstract void Run();
    }
}
