using Antlr.Runtime;

namespace Ranorex.Core.Path
{
    /// <summary>
    /// Unpacks the transition tables of the generated RxPath lexer DFAs (one encoded string per state).
    /// </summary>
    internal static class DfaCompat
    {
        public static short[][] UnpackEncodedStringArray(string[] encodedStrings)
        {
            var result = new short[encodedStrings.Length][];
            for (int i = 0; i < encodedStrings.Length; i++)
                result[i] = DFA.UnpackEncodedString(encodedStrings[i]);
            return result;
        }
    }
}
