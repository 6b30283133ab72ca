/*
 * An immutable holder for two values with value equality: two pairs are equal when both sides are
 * equal by object.Equals, and the hash combines both sides so equal pairs hash alike.
 */
namespace Ranorex.Core.CmdLine
{
    internal sealed class Pair<TLeft, TRight> where TLeft : class where TRight : class
    {
        private readonly TLeft _left;
        private readonly TRight _right;

        public Pair(TLeft left, TRight right)
        {
            _left = left;
            _right = right;
        }

        public TLeft Left
        {
            get { return _left; }
        }

        public TRight Right
        {
            get { return _right; }
        }

        public override int GetHashCode()
        {
            int leftHash = _left == null ? 0 : _left.GetHashCode();
            int rightHash = _right == null ? 0 : _right.GetHashCode();
            // Combines the two hashes with XOR, counting a null side as 0, so swapping two sides
            // with equal hashes gives the same result.
            return leftHash ^ rightHash;
        }

        public override bool Equals(object obj)
        {
            Pair<TLeft, TRight> other = obj as Pair<TLeft, TRight>;
            if (other == null)
            {
                return false;
            }
            return
                object.Equals(_left, other._left) &&
                object.Equals(_right, other._right);
        }
    }
}
