/*
 * Builds compiled regexes that find a word inside a type name when the word ends the name or is
 * followed by another camel-case part.
 */
using System.Text.RegularExpressions;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal static class RegExUtil
    {
        /// <summary>
        /// For "Icon" this becomes \w*Icon(\b|[A-Z]), which matches "IconButton" but not "Iconic".
        /// </summary>
        static readonly string CamelCaseOrEndPattern = @"\w*{0}(\b|[A-Z])";
        
        public static Regex AllowCamelCaseWord(string word)
        {
            return new Regex(string.Format(CamelCaseOrEndPattern, word), RegexOptions.Compiled);
        }
    }
}
