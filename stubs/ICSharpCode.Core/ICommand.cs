// Stand-in of the IDE host's command interface (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): what the add-in tree runs.
namespace ICSharpCode.Core
{
    public interface ICommand
    {
        object Owner { get; set; }

        void Run();
    }
}
