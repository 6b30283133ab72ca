// Stand-in of the IDE framework's positionable view (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IPositionable
    {
        void JumpTo(int line, int column);
        int Line { get; }
        int Column { get; }
    }
}
