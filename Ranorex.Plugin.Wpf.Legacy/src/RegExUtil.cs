/*
 * Builds compiled regular expressions that find a word inside a type name when it ends the name or
 * is followed by another capitalized word.
 */
using System;
using System.Text.RegularExpressions;

namespace Ranorex.Plugin.Wpf
{
    internal static class RegExUtil
    {
        // matches things like "NameOfBasicOfImageElement"
        private static readonly string CamelCaseOrEndPattern = @"\w*{0}(\b|[A-Z])";

        public static Regex AllowCamelCaseWord(string word)
        {
            var regEx = String.Format(CamelCaseOrEndPattern, word);
            return new Regex(regEx, RegexOptions.Compiled);
        }
    }
}
