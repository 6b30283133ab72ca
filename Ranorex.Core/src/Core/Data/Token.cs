namespace Ranorex.Core.Data
{
    /// <summary>
    /// A token of the random data expression <see cref="Scanner"/>.
    /// </summary>
    internal class Token
    {
        /// <summary>Token kind.</summary>
        public int kind;
        /// <summary>Token position in bytes in the source text (starting at 0).</summary>
        public int pos;
        /// <summary>Token position in characters in the source text (starting at 0).</summary>
        public int charPos;
        /// <summary>Token column (starting at 1).</summary>
        public int col;
        /// <summary>Token line (starting at 1).</summary>
        public int line;
        /// <summary>Token value.</summary>
        public string val;
        /// <summary>The next token (peek list of the scanner).</summary>
        public Token next;
    }
}
