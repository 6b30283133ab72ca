// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): a match of a text finder: its position and length, and the position to resolve at.
namespace ICSharpCode.SharpDevelop.Refactoring
{
    public struct TextFinderMatch
    {
        public static readonly TextFinderMatch Empty = new TextFinderMatch(-1, 0);

        public TextFinderMatch(int position, int length) : this(position, length, position)
        {
        }

        public TextFinderMatch(int position, int length, int resolvePosition)
        {
            Position = position;
            Length = length;
            ResolvePosition = resolvePosition;
        }

        public int Position { get; }

        public int Length { get; }

        public int ResolvePosition { get; }
    }
}
