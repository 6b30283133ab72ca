// Stand-in of the IDE framework's memento interface (ICSharpCode.Core, not served).
namespace ICSharpCode.Core
{
    public interface IMementoCapable
    {
        Properties CreateMemento();
        void SetMemento(Properties memento);
    }
}
