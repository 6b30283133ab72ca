using System;
using System.Collections.Generic;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// <see cref="CharSet"/> is used for random data generation. It extends
    /// the list of available characters (<see cref="Set"/>). It also allows to add and
    /// delete ranges and escape sequences.
    /// </summary>
    internal class CharSet
    {
        private readonly HashSet<char> validationSet = new HashSet<char> ();
        private readonly List<char> set = new List<char> ();

        private bool isRegexDotSet = false;
        private bool invert = false;

        /// <summary>
        /// return <see cref="Boolean"/> value that indicates if the charset is also inverted.
        /// </summary>
        public bool IsInverted
        {
            get
            {
                return this.invert;
            }
        }

        /// <summary>
        /// return list of chars that are in the charset.
        /// </summary>
        public List<char> Set
        {
            get
            {
                return this.set;
            }
        }

        /// <summary>
        /// appends a new string as char set.
        /// </summary>
        /// <param name="s"><see cref="String"/>that contain the characters which should be taken into the <see cref="CharSet"/>./></param>
        public void Add(string s)
        {
            char[] cs = s.ToCharArray();
            for (int i = 0; i < cs.Length; i++)
            {
                Add(cs[i]);
            }
        }
        /// <summary>
        /// appends a new range
        /// </summary>
        /// <param name="start">start character of the range</param>
        /// <param name="end">stop character of the range</param>
        public void AddRange(string start, string end)
        {
            var startchars = start.ToCharArray();
            var stopchars = end.ToCharArray();

            // Only the first character of each string is used, and the order does not matter. An
            // empty string throws.
            var minchar = startchars[0] < stopchars[0] ? startchars[0] : stopchars[0];
            var maxchar = stopchars[0] > startchars[0] ? stopchars[0] : startchars[0];

            for (int c = minchar; c <= maxchar; c++)
            {
                this.Add((char)c);
            }

        }

        /// <summary>
        /// return random character of the <see cref="CharSet"/>.
        /// </summary>
        /// <returns><see cref="char"/> null if no character can be chosen, otherwise a random character of the charset.</returns>
        /// <param name="randomProvider">A <see cref="IRandomProvider"/> to be used for generating can not be null.</param>
        public char? GetRandomChracter(IRandomProvider randomProvider)
        {
            if (randomProvider == null)
                throw new ArgumentNullException ("randomProvider");

            if (isRegexDotSet) 
            {
                // The dot set can return any UTF-16 code unit, including unpaired surrogates, and
                // it ignores the contents of Set.
                return (char)randomProvider.NextInt (0, 0x10000);
            }
			else if (this.invert)
            {
                // Looks upward from a random start in growing steps, then downward by halving, for
                // a character that is not in the set. It can return null even when such characters
                // exist.
                var max = (char)randomProvider.NextInt (0, 0x10000);
                for (int i = max; i <= 0xFFFF; i += 0xFFFF - (max / 2) + 1)
                {
                    var c = (char)i;
                    if (!this.set.Contains (c)) {
                        return c;
                    }
                }

                for (int i = max; i >= 0; i -= i / 2 + 1)
                {
                    var c = (char)i;
                    if (!this.set.Contains (c)) {
                        return c;
                    }
                }
                return null;
            }
            else
            {
                if (this.set.Count < 1)
				    return null;

                // The upper bound is exclusive, so the index stays within Set.
                int i = randomProvider.NextInt (0, this.set.Count);
                return this.set [i];
            }
        }

        /// <summary>
        /// Merges the specified <see cref="CharSet"/> into this one.
        /// Neither CharSet is allowed to be inverted.
        /// </summary>
        /// <param name="toMerge">The <see cref="CharSet"/> to be merged into this.</param>
        public void Merge(CharSet toMerge)
        {
            if (toMerge == null) {
                throw new ArgumentNullException("toMerge");
            }

            if (IsInverted || toMerge.IsInverted) {
                throw new InvalidOperationException("Cannot merge inverted char sets.");
            }

            foreach (var c in toMerge.set) {
                Add(c);
            }
        }

        /// <summary>
        /// inverts the current charset.
        /// </summary>
        public void Invert()
        {
            // Calling Invert twice restores the original state.
            this.invert = !this.invert;
        }

        public void MakeRegexDotSet ()
        {
            // Clears inversion, because the dot set overrides the set contents in
            // GetRandomChracter.
            this.isRegexDotSet = true;
            this.invert = false;
        }


        /// <summary>
        /// adds a new escape sequence char class.
        /// </summary>
        /// <param name="escSequence"><see cref="String"/> the the new escape sequence for the char set.</param>
        public void AddEscapeSequenceSet(string escSequence)
        {
            if (escSequence == null)
            {
                throw new ArgumentNullException("escSequence");
            }
            switch (escSequence)
            {
                //regexp escape sequences
                case "\\w":
                    this.AddRange('a', 'z');
                    this.AddRange('A', 'Z');
                    this.AddRange('0', '9');
                    this.Add ("_");
                    break;
                case "\\.":
                    this.Add('.');
                    break;
                case "\\$":
                    this.Add('$');
                    break;
                case "\\\\":
                    this.Add('\\');
                    break;
                //specified escape sequences
                case "\\d":
                    this.AddRange('0', '9');
                    break;
                case "\\l":
                    this.AddRange('a', 'z');
                    break;
                case "\\s":
                    this.AddSet(
                        '\r',
                        '\n',
                        '\t',
                        '\v',
                        '\f');
                    break;
                case "\\u":
                    this.AddRange('A', 'Z');
                    break;
                case "\\x":
                    this.AddRange('A', 'F');
                    this.AddRange('a', 'f');
                    this.AddRange('0', '9');
                    break;
                case "\\p":
                    // Covers printable ASCII from space (0x20) to tilde (0x7E).
                    this.AddRange(' ', '~');
                    break;
                case "\\a":
                    this.AddRange('A', 'Z');
                    this.AddRange('a', 'z');
                    break;
                //other escape sequences
                case "\\(":
                    Add('(');
                    break;
                case "\\)":
                    Add(')');
                    break;
                case "\\?":
                    Add('?');
                    break;
                case "\\[":
                    Add('[');
                    break;
                case "\\]":
                    Add(']');
                    break;
                case "\\^":
                    Add('^');
                    break;
                case "\\{":
                    Add('{');
                    break;
                case "\\}":
                    Add('}');
                    break;
                default:
                    throw new ArgumentException(string.Format("The sequence '{0}' is an unknown escape sequence.", escSequence));
            }
        }

        private void Add(char c)
        {
            // The hash set keeps the list free of duplicates while keeping the order in which
            // characters were first added.
            if (this.validationSet.Add (c))
            {
                this.set.Add (c);
            }
        }

        private void AddRange(char min, char max)
        {
            // Safe only while max is below char.MaxValue, because a char counter cannot go beyond
            // it.
            for (var i = min; i <= max; i++)
            {
                Add (i);
            }
        }

        private void AddSet(params char[] set)
        {
            foreach (var c in set)
            {
                this.Add (c);
            }
        }
    }
}
