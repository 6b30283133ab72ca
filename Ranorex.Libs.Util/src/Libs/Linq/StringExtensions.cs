namespace Ranorex.Libs.Linq
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.CodeDom;
    using System.CodeDom.Compiler;

    internal static class StringExtensions
    {
        private static readonly CodeGeneratorOptions Options
            = new CodeGeneratorOptions { IndentString = "\t" };

        /// <summary>
        /// Converts a <see cref="String"/> to a literal, ready for pasting into source code.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>A literal.</returns>
        public static string ToLiteral(this string input)
        {
            using(var writer = new StringWriter())
            {
                using (var provider = CodeDomProvider.CreateProvider("CSharp"))
                {
                    provider.GenerateCodeFromExpression(new CodePrimitiveExpression(input), writer, Options);
                    // The generator breaks long literals into concatenated lines; removing the
                    // joins gives a single literal.
                    return writer.ToString().Replace(string.Format("\" +{0}\t\"", Environment.NewLine), String.Empty);
                }
            }
        }

        /// <summary>
        /// Quotes the given string if required, i.e. if it contains any whitespace.
        /// </summary>
        /// <param name="s">The string to quote.</param>
        public static string QuoteIfNeeded(this string s)
        {
            // Only whitespace triggers quoting; embedded quotes are not escaped.
            if (s.Contains(" ") || s.Contains("\t") || s.Contains("\r") || s.Contains("\n"))
                return "\"" + s + "\"";
            
            return s;
        }

        /// <summary>
        /// Finds a name not in use yet.
        /// </summary>
        /// <param name="s">The base string.</param>
        /// <param name="inUse">The other, already used strings.</param>
        /// <param name="comparison">The string comparison, by default ordinal ignore case.</param>
        public static string MakeUnique(
            this string s,
            IEnumerable<string> inUse,
            StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            // Suffixes count up from 1, so "Item" in use becomes "Item 1", then "Item 2"; unused
            // input comes back unchanged.
            var unique = s;
            var num = 1;

            while (inUse.Any(u => u.Equals(unique, comparison)))
                unique = string.Format("{0} {1}", s, num++);

            return unique;
        }

        /// <summary>
        /// Converts a <see cref="System.String"/> to a <see cref="System.IO.MemoryStream"/>,
        /// so you have one.
        /// </summary>
        /// <param name="source">The string to convert.</param>
        public static Stream ToStream(this string source)
        {
            // The writer is not disposed, because doing so would close the stream it writes to;
            // the caller owns the returned stream.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);

            writer.Write(source);
            writer.Flush();

            // Rewound so readers start at the beginning instead of the end.
            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Converts the set to its string representation.
        /// </summary>
        /// <param name="set">The set to convert.</param>
        /// <returns>A string of the set, separated by a comma.</returns>
        public static string SetToString(this IEnumerable<string> set)
        {
            // Null, empty and whitespace-only entries are skipped, so no empty items appear
            // between commas.
            return String.Join(",", set.Where(x => !String.IsNullOrWhiteSpace(x)));
        }
    }
}
