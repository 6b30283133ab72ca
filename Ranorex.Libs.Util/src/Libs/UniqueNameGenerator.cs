/*
 * Produces a name that does not clash, ignoring case, with a set of existing names, by splitting
 * each name into a base and a trailing number. If the wanted name is free it is returned
 * unchanged. Otherwise the existing names are grouped by base, keeping the highest number seen for
 * each, and the result is the base followed by that number plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs
{
    internal static class UniqueNameGenerator
    {
        public static string Generate(IEnumerable<string> existing, string source)
        {
            if (!existing.Any(e => e.Equals(source, StringComparison.OrdinalIgnoreCase)))
            {
                return source;
            }
            // Example: with existing {Button, Button1, Button3} and source button1, the source
            // clashes and splits into (button, 1). The group Button holds max(0, 1, 3) = 3, so the
            // result is button4.
            var groupedNames = GroupExistingByName(existing);
            var parts = GetParts(source);
            int groupedName;
            if (groupedNames.TryGetValue(parts.Item1, out groupedName))
            {
                return string.Format("{0}{1}", parts.Item1, groupedName + 1);
            }
            return source;
        }

        private static Dictionary<string, int> GroupExistingByName(IEnumerable<string> existing)
        {
            var result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in existing)
            {
                var parts = GetParts(item);

                int value;
                if (result.TryGetValue(parts.Item1, out value))
                {
                    result[parts.Item1] = Math.Max(result[parts.Item1], parts.Item2);
                }
                else
                {
                    result[parts.Item1] = parts.Item2;
                }

                if (!result.ContainsKey(item))
                {
                    result[item] = 0;
                }
            }
            return result;
        }

        private static Tuple<string, int> GetParts(string input)
        {
            bool IsDigit(char d)
            {
                return d >= '0' && d <= '9';
            }

            // The input must be non-empty, because the last character is indexed. Only ASCII
            // digits count. A name made only of digits never reaches a non-digit, so it stays
            // whole with 0. A suffix too large for int fails TryParse and also yields 0.
            if (!IsDigit(input[input.Length - 1]))
            {
                return Tuple.Create(input, 0);
            }
            var result = input;
            var num = 0;
            for (var i = input.Length - 1; i > 0; i--)
            {
                if (!IsDigit(input[i - 1]))
                {
                    result = input.Substring(0, i);
                    int.TryParse(input.Substring(i, input.Length - i), out num);
                    break;
                }
            }
            return Tuple.Create(result, num);
        }


    }
}
