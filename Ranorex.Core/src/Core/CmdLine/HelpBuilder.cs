/*
 * Renders help text for an options object, one entry per property that carries OptionAttribute.
 * Each entry has three columns: short name, long name, then a description built from the required
 * flag, enum value names, the default value and the help text. BuildHelp first measures the
 * longest short and long names over all options, so every row's columns start at the same place.
 * It then pads each row with FillUpToLengthWithSpaces and passes it to ReformatForConsoleLength.
 * That method wraps text too wide for an 80-column console at whitespace found by
 * CalculateSeperateIndex, and indents continuation lines under the description column.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Ranorex.Core.CmdLine
{
    public static class HelpBuilder
    {
        /// <summary>
        /// Width used for wrapping; a row shorter than this stays on one line.
        /// </summary>
        private const int ConsoleColumns = 80;
        private const int SpacesCount = 3;


        public static string BuildHelp(OptionsBase options)
        {
            StringBuilder builder = new StringBuilder();
            // Here we get the list of Option + PropertyInformation structures.
            IList<Pair<System.Reflection.PropertyInfo, OptionAttribute>> all = ReflectionUtil.RetrievePropertyList<OptionAttribute>(options);
            // Column widths are computed once over all options, so adding an option with a longer
            // name shifts every row's description column. Example: a longest short name "h" (1)
            // and a longest long name "verbose" (7) give widths 4 and 10, so descriptions start at
            // column 14.
            int longestShortName = LongestShortName(all);
            int longestLongName = LongestLongName(all);
            // Add 3 spaces of space filling throughout the code.
            int shortNameLength = longestShortName + SpacesCount;
            int longNameLength = longestLongName + SpacesCount;

            foreach (Pair<System.Reflection.PropertyInfo, OptionAttribute> pair in all)
            {
                OptionAttribute oa = pair.Right;
                StringBuilder phrase = new StringBuilder();
                phrase.Append(oa.ShortName ?? string.Empty);
                // The comma is added only when a short name exists; an option without one gets a
                // blank first column.
                if (oa.ShortName != null)
                {
                    phrase.Append(",");
                }
                FillUpToLengthWithSpaces(ref phrase, shortNameLength);
                phrase.Append(oa.LongName ?? string.Empty);
                // The target length is absolute because the builder already holds the first
                // column; with the example widths the long name is padded to length 14.
                FillUpToLengthWithSpaces(ref phrase, shortNameLength + longNameLength);
                if (oa.Required)
                {
                    phrase.Append("Required. ");
                }
                if (oa.EnumType != null)
                {
                    phrase.Append("Possible Values: ");
                    foreach (string name in Enum.GetNames(oa.EnumType))
                    {
                        phrase.Append(name + ", ");
                    }
                    // Drops the trailing ", " left by the loop, so "A, B, " becomes "A, B" before
                    // the closing period.
                    phrase.Remove(phrase.Length - 2, 2);
                    phrase.Append(". ");
                }
                if (oa.DefaultValue != null)
                {
                    phrase.Append("Default is " + oa.DefaultValue + ". ");
                }
                phrase.Append((oa.HelpText ?? string.Empty));
                string help = ReformatForConsoleLength(phrase, ConsoleColumns, shortNameLength + longNameLength);
                builder.Append(help);
                builder.Append(Environment.NewLine);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Used for finding a good partition between a string in order to not break words and be able to print
        /// it in seperate lines depending on console length
        /// </summary>
        /// <param name="phraseString">String</param>
        /// <param name="consoleLineLength">consoleLineLength</param>
        /// <returns></returns>
        private static int CalculateSeperateIndex(string phraseString, int consoleLineLength)
        {
            // Caps the cut at one less than the line length so that a line plus its newline fits
            // the console; a phrase shorter than that is cut at its end.
            int split = Math.Min(consoleLineLength - 1, phraseString.Length);
            // index is to make sure lastIndexOf is not greater than the limit.
            int index = Math.Min(phraseString.Length - 1, split);
            // Searches backwards from index for the last whitespace. Example: width 80 on a
            // 120-character phrase gives index 79, and a space at 75 moves the cut to 75. A result
            // of 0 or -1 (whitespace only at the start, or none at all) keeps the hard cut at 79,
            // which splits a word.
            int tmp = phraseString.LastIndexOfAny(new[] { ' ', '\t', '\r', '\n' }, index);
            split = tmp > 0 ? tmp : split;
            return split;
        }

        private static string ReformatForConsoleLength(StringBuilder phrase, int consoleLineLength, int shortPlusLongNameLength)
        {
            // The length is compared with the full width, so a 79-character row is returned
            // unchanged.
            if (phrase.Length < consoleLineLength)
            {
                return phrase + Environment.NewLine;
            }

            // Extract string
            string phraseString = phrase.ToString();

            StringBuilder builder = new StringBuilder();
            //this is for the first line.
            int split = CalculateSeperateIndex(phraseString, consoleLineLength);
            // The first line is not indented because it already contains the name columns.
            builder.Append(phraseString.Substring(0, split));
            phraseString = phraseString.Remove(0, split);
            //new line and trim the whitespace.
            builder.Append(Environment.NewLine);
            phraseString = phraseString.Trim();

            // Continuation lines start after the indent, so text keeps wrapping while indent plus
            // remaining length exceeds 79. With a 14-column indent, each continuation line carries
            // at most 65 characters.
            while (phraseString.Length + shortPlusLongNameLength > consoleLineLength - 1)
            {
                //tabbing phrase with the length of the first two columns
                builder.Append(' ', shortPlusLongNameLength);
                //now the console line is less due to padding
                split = CalculateSeperateIndex(phraseString, consoleLineLength - shortPlusLongNameLength);
                builder.Append(phraseString.Substring(0, split));
                builder.Append(Environment.NewLine);
                phraseString = phraseString.Remove(0, split);
                phraseString = phraseString.Trim();
            }

            // Whatever is left after the loop fits on one indented line. Trimming may have left
            // nothing, in which case only the final newline is added.
            if (phraseString.Length > 0)
            {
                builder.Append(' ', shortPlusLongNameLength);
                builder.Append(phraseString);
            }

            builder.Append(Environment.NewLine);
            return builder.ToString();
        }

        private static int LongestShortName(IList<Pair<System.Reflection.PropertyInfo, OptionAttribute>> allOptions)
        {
            int length = 0;
            foreach (Pair<System.Reflection.PropertyInfo, OptionAttribute> all in allOptions)
            {
                // Null names are skipped, so when no option has a short name the width is 0 and
                // the first column is just the three padding spaces.
                length = all.Right.ShortName != null && all.Right.ShortName.Length > length ? all.Right.ShortName.Length : length;
            }
            return length;
        }

        private static int LongestLongName(IList<Pair<System.Reflection.PropertyInfo, OptionAttribute>> allOptions)
        {
            int length = 0;
            foreach (Pair<System.Reflection.PropertyInfo, OptionAttribute> all in allOptions)
            {
                length = all.Right.LongName != null && all.Right.LongName.Length > length ? all.Right.LongName.Length : length;
            }
            return length;
        }

        private static void FillUpToLengthWithSpaces(ref StringBuilder sb, int length)
        {
            // Pads to an absolute length, not by a count, so the builder must not already be
            // longer than length.
            sb.Append(' ', length - sb.Length);
        }
    }
}
