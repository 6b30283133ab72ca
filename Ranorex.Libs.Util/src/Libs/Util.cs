using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using Ranorex.Common;
using Ranorex.Common.Validation;
using Ranorex.Core.Injection;
using Ranorex.Libs.Util;
using Timer = System.Timers.Timer;


namespace Ranorex.Libs {
  // --Description--
  // This class contains string utility functions  
  // that are used in the context of the plugin.
  [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
  internal static class StringTools2
  {
    /// <summary>
    /// true makes GetPreamble return the UTF-8 byte-order mark; false makes invalid bytes decode to
    /// U+FFFD instead of throwing.
    /// </summary>
    public static readonly System.Text.Encoding SafeUtf8Encoding = new UTF8Encoding(true, false);
    
    /// <summary>Maximum length of an identifier label. </summary>
    private const int MaxIdentLabelLen = 24;

    /// <summary>Replacement names for special characters.</summary>
    private static readonly Dictionary<char, string> charNames = new Dictionary<char, string> {
      { '^', "Caret" },
      { '!', "" },
      { '"', "" },
      { '#', "Hash" },
      { '$', "Dollar" },
      { '%', "Percent" },
      { '\'', "" },
      { '(', "_" },
      { ')', "_" },
      { '*', "Asterisk" },
      { '+', "Plus" },
      { ',', "_" },
      { '-', "_" },
      { '.', "_" },
      { ':', "_" },
      { ';', "_" },
      { '/', "_" },
      { '\\', "_" },
      { '@', "At" },
      { '[', "_" },
      { ']', "_" },
      { '{', "_" },
      { '}', "_" },
      { '~', "_" },
      { '|', "_" },
      { '=', "Eq" },
      { '¥', "Yen" },
      { '§', "Sec" },
      { '©', "C" },
      { '®', "R" },
      { '°', "Deg" },
      { '±', "PlusMinus" },
      { '²', "Sq" },
      { '³', "Cub" },
      { 'µ', "Micro" }
    };

    /// <summary>Minimal replacement set for special characters.</summary>
    private static readonly Dictionary<char, string> charNamesMinimal = new Dictionary<char, string> {
      { '^', "_" },
      { '!', "" },
      { '"', "" },
      { '#', "_" },
      { '$', "_" },
      { '%', "_" },
      { '\'', "" },
      { '(', "_" },
      { ')', "_" },
      { '*', "_" },
      { '+', "_" },
      { ',', "_" },
      { '-', "_" },
      { '.', "_" },
      { ':', "_" },
      { ';', "_" },
      { '/', "_" },
      { '\\', "_" },
      { '@', "At" },
      { '[', "_" },
      { ']', "_" },
      { '{', "_" },
      { '}', "_" },
      { '~', "_" },
      { '|', "_" },
      { '=', "_" },
      { '¥', "" },
      { '§', "" },
      { '©', "C" },
      { '®', "R" },
      { '°', "" },
      { '±', "" },
      { '²', "" },
      { '³', "" },
      { 'µ', "" }
    };

    /// <summary>Transliterations for accented and special letters.</summary>
    private static readonly Dictionary<char, string> charTranslationNames = new Dictionary<char, string> {
      { 'À', "A" },
      { 'Á', "A" },
      { 'Â', "A" },
      { 'Ã', "A" },
      { 'Ä', "AE" },
      { 'Å', "A" },
      { 'Æ', "AE" },
      { 'Ç', "C" },
      { 'È', "E" },
      { 'É', "E" },
      { 'Ê', "E" },
      { 'Ë', "E" },
      { 'Ì', "I" },
      { 'Í', "I" },
      { 'Î', "I" },
      { 'Ï', "I" },
      { 'Ð', "D" },
      { 'Ñ', "N" },
      { 'Ò', "O" },
      { 'Ó', "O" },
      { 'Ô', "O" },
      { 'Õ', "O" },
      { 'Ö', "OE" },
      { 'Ø', "O" },
      { 'Ù', "U" },
      { 'Ú', "U" },
      { 'Û', "U" },
      { 'Ü', "UE" },
      { 'Ý', "Y" },
      { 'Þ', "X" },
      { 'ß', "ss" },
      { 'à', "a" },
      { 'á', "a" },
      { 'â', "a" },
      { 'ã', "a" },
      { 'ä', "ae" },
      { 'å', "a" },
      { 'æ', "ae" },
      { 'ç', "c" },
      { 'è', "e" },
      { 'é', "e" },
      { 'ê', "e" },
      { 'ë', "e" },
      { 'ì', "i" },
      { 'í', "i" },
      { 'î', "i" },
      { 'ï', "i" },
      { 'ð', "o" },
      { 'ñ', "n" },
      { 'ò', "o" },
      { 'ó', "o" },
      { 'ô', "o" },
      { 'õ', "o" },
      { 'ö', "oe" },
      { 'ø', "o" },
      { 'ù', "u" },
      { 'ú', "u" },
      { 'û', "u" },
      { 'ü', "ue" },
      { 'ý', "y" },
      { 'þ', "x" },
      { 'ÿ', "y" }
    };

    #region DecodeFromBase64()
    /// <summary>Decode base 64 encoded string using UTF8</summary>
    /// <param name="encodedString">Base64 encoded string</param>
    /// <returns>Decoded string in given encoding</returns>
    public static string DecodeFromBase64(string encodedString) {
      return DecodeFromBase64Internal(encodedString, Encoding.UTF8);
    }

    /// <summary>Decode base 64 encoded string</summary>
    /// <param name="encodedString">Base64 encoded string</param>
    /// <param name="enc">Encoding of return string</param>
    /// <returns>Decoded string in given encoding</returns>
    public static string DecodeFromBase64(string encodedString, Encoding enc) {
      return DecodeFromBase64Internal(encodedString, enc);
    }

    /// <summary>Decode base 64 encoded string</summary>
    /// <param name="encodedString">Base64 encoded string</param>
    /// <param name="enc">Encoding of return string</param>
    /// <returns>Decoded string in given encoding</returns>
    private static string DecodeFromBase64Internal(string encodedString,
                                                   Encoding enc) {
      byte[] decodedBytes = Convert.FromBase64String(encodedString);
      return enc.GetString(decodedBytes, 0, decodedBytes.Length);
    }
    #endregion


    #region FixName
    /// <summary>Replaces all none alphanumerical characters with <see cref="charNamesMinimal"/></summary>
    /// <param name="name">Source string.</param>
    public static string FixNameWithMinimalReplaceSet(string name) {
      return FixName(name, false, string.Empty, true);
    }

    /// <summary>Replace all none alphanumerical characters with <see cref="charNames"/></summary>
    /// <param name="name">Source string.</param>
    public static string FixName(string name) {
      return FixName(name, false, string.Empty);
    }

    /// <summary>Replace all non alphanumerical characters with <see cref="charNames"/>.</summary>
    /// <param name="name">Source string.</param>
    /// <param name="restrictLength">True will restrict the return string to
    ///                              <see cref="MaxIdentLabelLen"/> characters.</param>
    /// <param name="allowedChars">String that contains all characters that
    ///                            are not replaced with standard values.</param>
    public static string FixName(string name,
                                 bool restrictLength,
                                 string allowedChars) {
      return FixName(name, restrictLength, allowedChars, false);
    }

    /// <summary>Replace all non alphanumerical characters with <see cref="charNames"/>.</summary>
    public static string FixName(string name,
                                 bool restrictLength,
                                 string allowedChars,
                                 bool useMinimalReplaceSet) {
      return FixName(name, restrictLength, allowedChars, useMinimalReplaceSet, true);
    }
    #endregion

    #region FixName
    /// <summary>Replace all non alphanumerical characters with <see cref="charNames"/>.</summary>
    public static string FixName(string name,
                                 bool restrictLength,
                                 string allowedChars,
                                 bool useMinimalReplaceSet,
                                 bool fixInitialDigit) {
      var replacementSet = useMinimalReplaceSet ? charNamesMinimal : charNames;
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < name.Length; i++) {
        char tmpChar = name[i];
        // Underscore and allowedChars take precedence over both tables. allowedChars must not be
        // null.
        if (tmpChar == '_' || allowedChars.IndexOf(tmpChar) > -1) {
          //append the char if the char 
          //is an underline or ist to be allowed
          sb.Append(tmpChar);
        }
        else if (charNames.ContainsKey(tmpChar)) {
          // Keys are tested in charNames but read from replacementSet, so charNames and
          // charNamesMinimal must keep identical keys. A key present only in charNames throws
          // KeyNotFoundException when the minimal set is used.
          sb.Append(replacementSet[tmpChar]);
        }
        else if (charTranslationNames.TryGetValue(tmpChar, out var replacement)) {
          // Table letters are handled before IsLetterOrDigit, so 'Ä' becomes "AE". Letters outside
          // the table, such as Greek or Cyrillic, pass through unchanged.
          sb.Append(replacement);
        }
        else if (Char.IsLetterOrDigit(tmpChar)) {
          // The check is on input position 0 only, so "1a" becomes "N1a".
          if (fixInitialDigit && i == 0 && Char.IsDigit(tmpChar)) {
            //add a fallback char, if the first
            //char is a digit!
            sb.Append('N');
          }
          sb.Append(tmpChar);
        }
        else if (Char.IsWhiteSpace(tmpChar)) {
          sb.Append('_');
        }
        //check if the string is too long
        if (sb.Length >= MaxIdentLabelLen & restrictLength) {
          // The check runs after a whole replacement is appended, so restrictLength can overshoot
          // MaxIdentLabelLen: 23 kept characters followed by '±' give 32.
          break;
        }
      }
      // Characters that match no branch, such as '&' or '?', have been dropped.
      return sb.ToString();
    }

    /// <summary>
    /// Replace all whitespace, control, or separator characters with an underscore.
    /// </summary>
    /// <param name="name">Source string.</param>
    /// <param name="maxLength">Maximum length of the resulting string.</param>
    /// <returns>Modified string.</returns>
    public static string FixNameWhiteSpacesAndControlChars(string name,
                                                           int maxLength) {
      StringBuilder sb = new StringBuilder();
      foreach (char tmpChar in name) {
        if (Char.IsWhiteSpace(tmpChar) || Char.IsSeparator(tmpChar) || Char.IsControl(tmpChar)) {
          sb.Append('_');
        }
        else {
          sb.Append(tmpChar);
        }
        // The check follows the append, so a maxLength of zero or less still keeps one character:
        // "ab" with 0 gives "a".
        if (sb.Length >= maxLength) {
          break;
        }
      }
      return sb.ToString();
    }
    #endregion


    #region TranslateName
    /// <summary>Replace forbidden identifier in a string.
    /// $label$: identifier replacement for string</summary>
    /// <param name="name">Source string.</param>
    public static string TranslateName(string name) {
      StringBuilder result = new StringBuilder();
      foreach(char nameChar in name) {
        if(charTranslationNames.ContainsKey(nameChar)) {
          result.Append(charTranslationNames[nameChar]);
          continue;
        }

        result.Append(nameChar);
      }
      return result.ToString();
    }
    #endregion


    #region UpCaseFirst
    /// <summary>Return the input string with the first character converted to uppercase</summary>
    public static string UpCaseFirst(this string str) {
      return str.Length == 0 ?
        str : str.Substring(0, 1).ToUpperInvariant() + str.Substring(1);
    }
    #endregion


    #region LoCaseFirst
    /// <summary>Return the input string with the first character converted to lowercase</summary>
    public static string LoCaseFirst(string str) {
      return str.Length == 0 ?
        str : str.Substring(0, 1).ToLowerInvariant() + str.Substring(1);
    }
    #endregion


    #region Report helper
      
    /// <summary>Gets a string only containing white spaces (tabs, spaces, 
    /// carriage returns and line feeds.</summary>
    /// <param name="value">String to check for.</param>
    public static bool ContainsOnlyWhiteSpaces(string value) {
      // Null and empty input both count as whitespace-only.
      if (value != null) {
        for (int i = 0; i < value.Length; i++) {
          if (!Char.IsWhiteSpace(value[i])) {
            return false;
          }
        }
      }
      return true;
    }
    #endregion

    #region GetFormattedTimeStamp
    /// <summary>Formats a timestamp for the report with the format
    /// yyyy/MM/dd HH:mm:ss.fff</summary>
    /// <returns>Formatted timestamp</returns>
    public static string GetFormattedTimeStamp(DateTime dt) {
      // Invariant culture keeps '/' and ':' literal; in a custom format they are the culture's
      // date and time separators.
      return dt.ToString("yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }
    #endregion

    #region GetFileTimeStampSuffix

    /// <summary>Formats a timestamp for file suffixes with the
    /// format yyyyMMdd_HHmmss.</summary>
    /// <returns>Formatted timestamp</returns>
    public static string GetFileTimeStampSuffix(DateTime dt) {
      // Yields 15 characters (8 date digits, an underscore, 6 time digits), none of them invalid
      // in file names.
      return dt.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
    }
    #endregion


    #region FilterTabsAndNewlines
    /// <summary>
    /// Removes tabulators and new-lines from the string
    /// </summary>
    /// <param name="source">Source string</param>
    /// <returns>Source string without tabs</returns>
    public static string FilterTabsAndNewlines(string source) {
      if (source == null)
        return null;
      bool foundSpecialChar = false;
      int pos = source.Length;
      // Scanning first avoids five Replace calls when nothing needs removing. The last two
      // characters tested are the Unicode left-to-right and right-to-left marks.
      while (--pos >= 0) {
        char testChar = source[pos];
        if (testChar == '\r' || testChar == '\n' || testChar == '\t' || testChar == '\u200E' || testChar == '\u200F') {
          foundSpecialChar = true;
          break;
        }
      }
      //We do not create a new string unless we really need to filter something.
      return foundSpecialChar ? source.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\u200E", string.Empty).Replace("\u200F", string.Empty) : source;
    }
    #endregion

    #region Random string

    /// <summary>Generate random ASCII string of length between lengthMin and lengthMax inclusive.
    /// Ignores invalid XML characters, i.e. forbiddeln control chars.</summary>
    /// <param name="random">Random number generator</param>
    /// <param name="lengthMin">Minimum length of random string</param>
    /// <param name="lengthMax">Maximum length of random string</param>
    /// <returns>Random string between lengthMin and lengthMax length</returns>
    public static string GenerateRandomAsciiString(Random random,
                                                   int lengthMin,
                                                   int lengthMax) {
      return GenerateRandomAsciiString(random, lengthMin, lengthMax, false);
    }

    /// <summary>Generate random ASCII string of length between lengthMin and lengthMax inclusive.
    /// Ignores/transposes invalid XML characters.</summary>
    /// <param name="random">Random number generator</param>
    /// <param name="lengthMin">Minimum length of random string</param>
    /// <param name="lengthMax">Maximum length of random string</param>
    /// <param name="useCrLf">True will turn chars 30/31 to 10/13.</param>
    /// <returns>Random string between lengthMin and lengthMax length</returns>
    public static string GenerateRandomAsciiString(Random random,
                                                   int lengthMin,
                                                   int lengthMax,
                                                   bool useCrLf) {
      return GenerateRandomAsciiString(random, lengthMin, lengthMax, useCrLf, false);
    }

    /// <summary>Generate random ASCII string of length between lengthMin and lengthMax inclusive.</summary>
    /// <param name="random">Random number generator</param>
    /// <param name="lengthMin">Minimum length of random string</param>
    /// <param name="lengthMax">Maximum length of random string</param>
    /// <param name="useCrLf">True will turn chars 30/31 to 10/13.</param>
    /// <param name="forbidWhitespaceOnly">True will force the result to contain at least
    /// one non-whitespace character</param>
    /// <returns>Random string between lengthMin and lengthMax length</returns>
    public static string GenerateRandomAsciiString(Random random,
                                                   int lengthMin,
                                                   int lengthMax,
                                                   bool useCrLf,
                                                   bool forbidWhitespaceOnly) {
      // Random.Next excludes its upper bound, hence lengthMax + 1, so lengthMax must be below
      // Int32.MaxValue. With forbidWhitespaceOnly the draw repeats until Trim leaves something;
      // lengthMax > 0 prevents endless retries when only empty strings are possible.
      int length;
      StringBuilder sb;
      do {
        // Create string of random size.
        length = random.Next(lengthMin, lengthMax + 1);

        // Generate random characters depending on size.
        sb = new StringBuilder(length);
        for (int i = 0; i < length; ++i) {
          sb.Append(GenerateRandomAsciiChar(random, useCrLf));
        }
      } while(forbidWhitespaceOnly && lengthMax > 0 && sb.ToString().Trim().Length == 0);

      return sb.ToString();
    }

    /// <summary>Returns the char at the given position, or the default value
    /// instead of throwing an exception on problems.</summary>
    /// <param name="sequence">
    ///   The string to access.
    /// </param>
    /// <param name="index">
    ///   The string-index of the char to get.
    /// </param>
    /// <returns>
    ///   The char at the specified position, or (char) 0 if the specified
    ///   position lies outside the bounds of the string.
    /// </returns>
    public static char SafeGetChar(string sequence, int index) {
      try {
        // Negative and too-large indexes both yield (char)0, which looks the same as a real '\0'.
        // A null sequence is not caught.
        return sequence[index];
      }
      catch(IndexOutOfRangeException) {
        // Out of range: fall back to the default char.
      }
      return (char)0;
    }

    /// <summary>Generate random ASCII char. This function ignores invalid XML characters.</summary>
    public static char GenerateRandomAsciiChar(Random random) {
      return GenerateRandomAsciiChar(random, false);
    }

    /// <summary>Generate random ASCII char. Transposes invalid XML characters if requested.</summary>
    /// <param name="random">The random number generator used to generate the characters</param>
    /// <param name="useCrLf">True will turn chars 30/31 to 10/13, else a value between 32 and 126</param>
    public static char GenerateRandomAsciiChar(Random random, bool useCrLf) {
      // Draws from 30..126 with useCrLf, otherwise from 32..126. Values 30 and 31 become line feed
      // and carriage return, each with probability 1 in 97. Without useCrLf the result is always
      // printable ASCII from space to '~'.
      int c = random.Next(useCrLf ? 30 : 32, 127);
      if (c == 30) c = 10;
      else if (c == 31) c = 13;

      return (char)c;
    }

    #endregion

    #region SplitAndRemoveNominations

    /// <summary>
    /// Splits a string like "{Text=abc; Root=System.Object; Name=Button; Path=1-6-2}" at the specified separators
    /// and removes the nominations.
    /// </summary>
    /// <param name="representation">String representation.</param>
    /// <param name="separators">Separator chars.</param>
    /// <returns>An array of substrings.</returns>
    public static string[] SplitAndRemoveNominations(string representation, params char[] separators) {
      // Whitespace is trimmed before braces so that braces surrounded by spaces are reached. Every
      // leading and trailing brace is removed, not just one pair.
      representation = representation.Trim();
      representation = representation.Trim(new char[] { '{', '}' });
      // Split on ';', "{Text=abc; Name=Button}" gives "abc" and "Button".
      return RemoveNomination(representation.Split(separators, StringSplitOptions.RemoveEmptyEntries));
    }
    #endregion

    #region RemoveProtocols

    /// <summary>
    /// Removes all schemes (i.e. protocols) from the beginning of the URI.
    /// This method can be used to get a regular path from a universal resource identifier.
    /// </summary>
    /// <param name="path">The URI from which to remove the protocol(s)</param>
    /// <param name="extensions">The schemes that are to be removed e.g. ("mailto" or "ms-help")</param>
    /// <returns>The URI with all schemes removed from the beginning</returns>
    public static string RemoveProtocols(string path, params string[] extensions) {
      if(path == null) return null;
      Uri uri;
      foreach(var extension in extensions) {
        if(Uri.TryCreate(path, UriKind.Absolute, out uri) &&
          extension.Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase)) {
          // The scheme name is replaced by "file" and everything from the colon on is kept. If
          // that does not parse, the next extension is tried; when none fits, the path comes back
          // unchanged. Scheme matching ignores case.
          if(Uri.TryCreate(Uri.UriSchemeFile + path.Substring(uri.Scheme.Length), UriKind.Absolute, out uri)) {
            return uri.LocalPath;
          }
        }
      }
      return path;
    }

    #endregion

    #region ContainsEnvironmentVariables

    /// <summary>
    /// Uses Environment.ExpandEnvironmentVariables() to test whether the path contains any windows
    /// environment variables.
    /// </summary>
    /// <param name="path">The path to check.</param>
    /// <returns>True or false</returns>
    public static bool ContainsEnvironmentVariables(string path) {
      if(path == null) throw new ArgumentNullException("path");
      // ExpandEnvironmentVariables leaves undefined variables as written, so only defined
      // variables are detected.
      return !Environment.ExpandEnvironmentVariables(path).Equals(path);
    }
    #endregion

    /// <summary>
    /// Rewrites the array in place and returns the same instance. Only the text up to the first '='
    /// is cut, so "A=b=c" becomes "b=c"; parts without '=' stay as they are, spaces included.
    /// </summary>
    private static string[] RemoveNomination(string[] parts) {
      for (int i = 0; i < parts.Length; i++) {
        string nominationValue = parts[i];
        int index = nominationValue.IndexOf('=');
        if (index > -1) {
          // Cut operator
          parts[i] = nominationValue.Substring(index + 1);
        }
      }
      return parts;
    }

    #region Text-line wrapping
    
    /// <summary>Wraps lines at token-delimiter (defaults to spaces) after a number of chars</summary>
    /// <param name="text">Text to format.</param>
    /// <param name="maxLength">When the line exceeds maxLength chars, a new line is started</param>
    /// <returns>The lines, as a List. Can be empty, but not null</returns>
    public static List<string> Wrap(string text, int maxLength) {
      if(text.Length == 0) { return new List<string>(); }
      string[] tokens = text.Split(new char[] { ' ' });
      List<string> lines = new List<string>();
      string line = "";
      foreach(string tkn in tokens) {
        // A token is never split, so a word longer than maxLength gives an over-long line. Only '
        // ' separates tokens; tabs and newlines stay inside them, and runs of spaces survive as
        // empty tokens.
        if((line.Length > maxLength) || (line.Length + tkn.Length > maxLength)) {
          lines.Add(line);
          line = "";
        }
        if(line.Length > 0) {
          line = line + " " + tkn;
        } else {
          line = line + tkn;
        }
      }
      if(line.Length > 0) { lines.Add(line); }
      return lines;
    }

    /// <summary>
    /// Higher level convenience wrapper for TextWrap.Wrap that returns a multi-line string.
    /// Individual lines are separated by Environment.NewLine
    /// </summary>
    /// <param name="text">Text to wrap.</param>
    /// <param name="maxLength">Maxmim length of line.</param>
    /// <returns>The wrapped text, with Environment.NewLine denoting the end of a
    /// wrapped line.</returns>
    public static string WrapString(string text, int maxLength) {
      List<string> lines = Wrap(text, maxLength);
      // Every line, the last included, ends with Environment.NewLine. Empty text gives "".
      StringBuilder sb = new StringBuilder(text.Length + lines.Count);
      foreach(string line in lines) {
        sb.Append(line);
        sb.Append(Environment.NewLine);
      }
      return sb.ToString();
    }

    #endregion Text-line wrapping

    #region Format helpers

    /// <summary>
    /// Format a list into a string representation, separating it's items with ",".
    /// </summary>
    /// <param name="list">List to format. <code>Null</code> is allowed and will produce "(null)".
    /// <code>Null</code> elements in the list are produce (null) in the output.</param>
    /// <returns>Formatted list of substrings.</returns>
    public static string FormatList(IEnumerable list) {
      if(list == null) { return "(null)"; }

      StringBuilder result = new StringBuilder();

      result.Append("{");
      // Deal with null-elements
      foreach(object element in list) {
        result.Append(element ?? "(null)");
        result.Append(", ");
      }

      // Truncate extraneous ", " if present
      if(result.Length >= 2) {
        // The opening brace makes an empty list length 1, so only a real trailing ", " is cut: {1,
        // null} gives "{1, (null)}". Elements go through ToString, so nested collections show
        // their type name.
        result.Length -= 2;
      }
      result.Append("}");
      return result.ToString();
    }

    #endregion Format helpers

    #region Masking 

    /// <summary>Masks a string by replacing each character with the "Black Circle" special character.
    /// This is commonly used for passwords and other critical information.
    /// </summary>
    /// <param name="unmaskedString"></param>
    /// <returns>A masked string with identical length. An empty string if the input was null
    /// or empty.</returns>
    public static string MaskString(string msg) { 
      var unmaskedString = msg;
      if(String.IsNullOrEmpty(unmaskedString)) return String.Empty;
      // Counts UTF-16 code units, so a character outside the BMP shows as two circles.
      return new string('\u25CF', unmaskedString.Length);
    }


    #endregion



    #region Instance Id creation

    /// <summary>Creates a version 3 GUID based on the provided namespace GUID and a name string.</summary>
    /// <param name="namespaceId">Namespace serving as base for the GUID</param>
    /// <param name="name">Unique string serving as input for the GUID</param>
    /// <returns>A version 3 GUID</returns>
    internal static Guid CreateGuid(Guid namespaceId, string name) {
      if(name == null) throw new ArgumentNullException("name");
      // Lower-casing first makes names that differ only in case map to the same GUID.
      name = name.ToLowerInvariant();
      byte[] nameData = Encoding.UTF8.GetBytes(name);
      // ToByteArray stores the leading 4-, 2- and 2-byte fields little-endian. They are swapped to
      // network order so the hash input follows RFC 4122 field order.
      byte[] namespaceData = namespaceId.ToByteArray();

      // Convert to network byte order (big endian)
      SwapByteOrder(namespaceData);

      byte[] hash;
      using(HashAlgorithm algo = MD5.Create()) {
        algo.TransformBlock(namespaceData, 0, namespaceData.Length, null, 0);
        algo.TransformFinalBlock(nameData, 0, nameData.Length);
        hash = algo.Hash;
      }

      byte[] newGuid = new byte[16];
      // MD5 yields exactly 16 bytes. In big-endian order, byte 6 then gets version nibble 3 and
      // byte 8 gets variant bits 10, so 0xFF in each becomes 0x3F and 0xBF.
      Array.Copy(hash, 0, newGuid, 0, 16);

      //set version 3
      newGuid[6] = (byte)((newGuid[6] & 0x0F) | 0x30);

      //set RFC 4122 variant
      newGuid[8] = (byte)((newGuid[8] & 0x3F) | 0x80);

      // Convert back to little endian
      SwapByteOrder(newGuid);

      // Guid(byte[]) reads the same little-endian layout that ToByteArray writes, hence the swap
      // back.
      return new Guid(newGuid);
    }

    /// <summary>
    /// Reverses those three fields in place. The swap is its own inverse, so the same call converts
    /// in both directions.
    /// </summary>
    private static void SwapByteOrder(byte[] guid) {
      SwapBytes(guid, 0, 3);
      SwapBytes(guid, 1, 2);
      SwapBytes(guid, 4, 5);
      SwapBytes(guid, 6, 7);
    }

    private static void SwapBytes(byte[] guid, int left, int right) {
      byte temp = guid[left];
      guid[left] = guid[right];
      guid[right] = temp;
    }

    /// <summary>Gets or creates a UUID based for a specified ID. If the ID is in fact a UUID, it is 
    /// unchanged.</summary>
    /// <param name="idStr">String to convert</param>
    /// <returns>The UUID</returns>
    internal static Guid GetOrCreateUUID(string idStr) {
      if(string.IsNullOrEmpty(idStr) || string.IsNullOrEmpty(idStr.Trim())) {
        return Guid.Empty;
      }
      try {
        // Any text the Guid parser accepts, with or without braces or hyphens, is returned as
        // parsed. Other text is hashed under the empty namespace, case-insensitively. Null, empty
        // and whitespace-only input yield Guid.Empty above.
        return new Guid(idStr);
      }
      catch(Exception) {
        // We didn't get a GUID. Create a GUID for your self
        return CreateGuid(Guid.Empty, idStr);
      }
    }

    #endregion
  }

  /// <summary>Class wrapping all the access to the system wide <see cref="Mutex"/>/.</summary>
  internal sealed class SystemFlag : IDisposable {

    /// <summary>Create access to a system wide <see cref="Mutex"/>.</summary>
    /// <param name="name">Name of the flag</param>
    public SystemFlag(string name) { this.name = name; }

    /// <summary>Acquire a system wide <see cref="Mutex"/>.</summary>
    /// <remarks>This mutex will be owned by the current AppDomain.</remarks>
    public void Set() {
      // A second Set on the same instance throws, even where this thread could acquire the mutex
      // again recursively.
      if(ownedMutex != null)
        throw new InvalidOperationException(
          string.Format(Localization.SystemFlagAlreadySet1A, name));

      bool createdNew;
      // initiallyOwned only takes effect when this call creates the mutex. If the name already
      // exists, the handle opens unowned, which is why ownership is tried separately below.
      ownedMutex = new Mutex(true, name, out createdNew);

      // This is a safeguard: If an app restarts it will still own the
      // (abandoned) mutex. Only in this case we can switch back to another state, otherwise
      // we will be unable to recover from this error
      if(!createdNew) {
        // A zero timeout tries once without blocking. It succeeds if nobody holds the mutex or
        // this thread already does. If the last owner exited without releasing, WaitOne grants
        // ownership but throws AbandonedMutexException, and that exception leaves Set with
        // ownedMutex assigned.
        if(!ownedMutex.WaitOne(0)) {
          // Resetting the field lets a later Set on this instance try again instead of failing the
          // already-set check.
          ownedMutex = null;
          throw new InvalidOperationException(
            string.Format(Localization.SystemFlagAlreadySet1A, name));
        }
      } 
    }

    /// <summary>Release a system wide <see cref="Mutex"/>. This will only work 
    /// if the flag is owned by the current process.</summary>
    public void Clear() {
      if(ownedMutex != null) {
        // Mutex ownership belongs to a thread, so Clear must run on the thread that called Set.
        // From any other thread ReleaseMutex throws and the flag stays set.
        ownedMutex.ReleaseMutex();
        ownedMutex.Close();
        ownedMutex = null;
      }
      else throw new InvalidOperationException(string.Format(Localization.CannotClearExternalFlag1A, name));
    }

    /// <inheritdoc /> 
    public void Dispose() {
      Dispose(true);
    }

    /// <summary>Query if a flag is set or not.</summary>
    /// <returns>True if the flag is still set</returns>
    public bool IsSet() {
      try {
        // The flag held by this instance is answered without probing. A probe from the owning
        // thread would succeed recursively and report the flag as not set.
        if(ownedMutex != null) return true;
        // OpenExisting throws WaitHandleCannotBeOpenedException when no mutex has this name, and
        // the catch below turns that into false. Other exceptions, such as denied access,
        // propagate.
        using(Mutex m = Mutex.OpenExisting(name)) {
          return m != null && IsLockedExternally(m);
        }
      }
      catch(WaitHandleCannotBeOpenedException) { return false; }
    }

    // Test whether a mutex is locked externally. To do this we have to use WaitOne and if we 
    // actually own the lock we have to release it.
    private static bool IsLockedExternally(Mutex m) {
      try {
        // Acquiring the mutex means nobody else held it. Ownership is released at once so that
        // checking never sets the flag itself.
        if(m.WaitOne(0)) {
          m.ReleaseMutex();
          return false;
        }
        return true;
      }
      catch(AbandonedMutexException) {
        // The wait still handed ownership to this thread, so it must be released here. An
        // abandoned flag counts as not set.
        m.ReleaseMutex();
        return false;
      }
    }

    #region IDisposable Support

    /// <inheritdoc /> 
    private void Dispose(bool disposing) {
      if(!disposedValue) {
        if(disposing) ownedMutex?.Dispose();
        disposedValue = true;
      }
    }
    #endregion

    private readonly string name;
    private Mutex ownedMutex;
    private bool disposedValue = false; // To detect redundant calls
  }

  /// <summary>Wrapper over Timer which implements the ITimer interface.</summary>
  internal sealed class SystemTimerWrapper : ITimer {
    /// <inheritdoc cref="Timer.Elapsed" />
    public event ElapsedEventHandler Elapsed = delegate {};
    private readonly Timer t;

    /// <summary>Creates a new instance of the wrapper</summary>
    /// <param name="t">Timer instance to wrap</param>
    public SystemTimerWrapper(Timer t) {
      this.t = t;
      // Re-raises the event with this wrapper as sender. Dispose disposes the timer passed in, so
      // the wrapper owns that timer.
      this.t.Elapsed += (s, e) => Elapsed?.Invoke(this, e);
    }

    /// <inheritdoc cref="Timer.AutoReset" />
    public bool AutoReset {
      get => t.AutoReset;
      set => t.AutoReset = value;
    }

    /// <inheritdoc cref="Timer.Enabled" />
    public bool Enabled {
      get => t.Enabled;
      set => t.Enabled = value;
    }

    /// <summary>Convenience method to create a timer wrapper with standard Timer settings</summary>
    /// <param name="ts">Interval for the timer</param>
    /// <returns>The new timer instance</returns>
    public static SystemTimerWrapper Create(TimeSpan ts) {
      // System.Timers.Timer needs an interval above zero and no more than Int32.MaxValue ms, so a
      // zero or negative span throws. The new timer starts disabled with AutoReset true.
      return new SystemTimerWrapper(new Timer(ts.TotalMilliseconds));
    }

    /// <inheritdoc cref="Timer.Start" />
    public void Start() {
      t.Start();
    }

    /// <inheritdoc cref="Timer.Stop" />
    public void Stop() {
      t.Stop();
    }

    /// <inheritdoc cref="Timer.Dispose" />
    public void Dispose() {
      t.Dispose();
    }
  }

  /// <summary>
  /// Similar to System.Timers.Timer, but guaranteed not to be reentrant. This is accomplished
  /// by setting AutoReset to false, and unconditionally Start()ing the timer in it's OnTick
  /// handler.
  /// </summary>
  internal sealed class NonReentrantTimer : ITimer {

    /// <inheritdoc cref="Timer.Elapsed" />
    public event ElapsedEventHandler Elapsed = delegate {};

    /// <summary>Creates a new non-reentrant timer</summary>
    /// <param name="interval">The interval with which to fire the timer</param>
    public NonReentrantTimer(TimeSpan interval) {
      t = new Timer { AutoReset = false, Interval = interval.TotalMilliseconds };
      // With AutoReset false the timer fires once per Start. Restarting only after every Elapsed
      // handler has returned keeps handler runs from overlapping, and the gap becomes interval
      // plus handler time: a 1000 ms interval with a 300 ms handler ticks about every 1300 ms. If
      // a handler throws, Start is not reached and ticking ends.
      t.Elapsed += (s, e) => {
        Elapsed?.Invoke(this, e);
        // Dispose sets this flag before disposing the timer, so a tick already in progress stops
        // here instead of restarting a disposed timer.
        if(this.disposed) return;
        // Start after the OnTick handler has completed - do not move up
        Start();
      };
    }

    /// <inheritdoc cref="Timer.AutoReset" />
    /// 
    /// <remarks><see cref="NonReentrantTimer"/> explicitly disables AutoReset and thus
    /// always throws an <see cref="InvalidOperationException"/> when trying to set it.</remarks>
    public bool AutoReset {
      get => t.AutoReset;
      // A settable AutoReset would let ticks overlap. The getter always reports false.
      set => throw new InvalidOperationException(Localization.ErrorAutoResetPropertySetOnNonReeantrantTimer);
    }

    /// <inheritdoc cref="Timer.Enabled" />
    public bool Enabled {
      get => t.Enabled;
      set => t.Enabled = value;
    }

    /// <summary>Convenience method to create a timer wrapper with standard Timer settings</summary>
    /// <param name="ts">Interval for the timer</param>
    /// <returns>The new timer instance</returns>
    public static NonReentrantTimer Create(TimeSpan ts) {
      return new NonReentrantTimer(ts);
    }

    /// <inheritdoc cref="Timer.Start" />
    public void Start() {
      t.Start();
    }

    /// <inheritdoc cref="Timer.Stop" />
    public void Stop() {
      t.Stop();
    }

    /// <inheritdoc cref="Timer.Dispose" />
    public void Dispose() {
      // Can rarely be invoked after disposal, prevent recurring tasks
      disposed = true;
      // disposed must be true before the inner timer is disposed, because the Elapsed handler
      // checks it.
      t.Dispose();
    }

    private readonly Timer t;
    private bool disposed;
  }

  /// <summary>Wrapper over System.Threading.Timer which implements the IThreadingTimer interface.</summary>
  internal sealed class SystemThreadingTimerWrapper : IThreadingTimer {
    /// <summary>
    /// Unlike System.Timers.Timer, this timer runs as soon as it is constructed. Callbacks run on
    /// pool threads and can overlap when one takes longer than the period.
    /// </summary>
    private readonly System.Threading.Timer t;

    /// <summary>Creates a new instance of the wrapper</summary>
    public SystemThreadingTimerWrapper(TimerCallback timerExpired, object state, int dueTime, int period)
      { t = new System.Threading.Timer(timerExpired, state, dueTime, period); }
    public SystemThreadingTimerWrapper(TimerCallback timerExpired, object state, TimeSpan dueTime, TimeSpan period)
      { t = new System.Threading.Timer(timerExpired, state, dueTime, period); }

    /// <summary>
    /// Timeout.Infinite (-1) as dueTime stops the timer; as period it makes the callback fire once.
    /// </summary>
    public bool Change(int dueTime, int period) { return t.Change(dueTime, period); }
      
    public bool Change(TimeSpan dueTime, TimeSpan period) { return t.Change(dueTime, period); }

    public void Dispose() { t.Dispose(); }
  }

  /// <summary>Time source based on the system clock.</summary>
  internal sealed class TimeSource : ITimeSource {
    /// <inheritdoc cref="ITimeSource.UtcNow" />
    public DateTime UtcNow => DateTime.UtcNow;

    /// <inheritdoc cref="ITimeSource.CreateTimer" />
    public ITimer CreateTimer(TimeSpan interval) {
      // The timer is returned stopped and repeats once Start is called.
      return new SystemTimerWrapper(new Timer(interval.TotalMilliseconds));
    }

    /// <inheritdoc cref="ITimeSource.CreateNonReentrantTimer" />
    public ITimer CreateNonReentrantTimer (TimeSpan interval) {
      return new NonReentrantTimer(interval);
    }

    /// Create a thread-pool (<see cref="System.Threading.Timer"/>) timer of the specified interval and number of ticks.
    /// The timer calls the provided method.
    public IThreadingTimer CreateThreadingTimer(TimerCallback timerExpired, object state, int dueTime, int period) {
      return new SystemThreadingTimerWrapper(timerExpired, state, dueTime, period);
    }
      
    public IThreadingTimer CreateThreadingTimer(TimerCallback timerExpired, object state, TimeSpan dueTime, TimeSpan period) {
      return new SystemThreadingTimerWrapper(timerExpired, state, dueTime, period);
    }

  }

  /// <summary>
  /// The With/Without methods rewrite the name text and parse it again, so each returns a new
  /// instance.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Not the right place to get a broad overview of coupling.")]
  internal class TypeAssemblyQualifiedName
  {
    internal TypeAssemblyQualifiedName(string assemblyQualifiedName) {
      this.AssemblyQualifiedName = Check(assemblyQualifiedName);
      // The first comma separates type from assembly; everything after it, trimmed, is the
      // assembly display name.
      this.AssemblyFullName = assemblyQualifiedName.Substring(assemblyQualifiedName.IndexOf(',') + 1).Trim();
      int commaIndex = assemblyQualifiedName.IndexOf(',');
      this.FullTypeName = assemblyQualifiedName.Substring(0, commaIndex);
      this.Namespace = this.FullTypeName.Substring(0, this.FullTypeName.LastIndexOf('.'));
      // FullTypeName has length commaIndex, so this takes the part after the last dot. For "A.B.C,
      // Asm", commaIndex is 5 and Namespace is "A.B", giving Substring(4, 1) = "C".
      this.ClassName = this.FullTypeName.Substring(this.Namespace.Length + 1, commaIndex - this.Namespace.Length - 1);
      this.AssemblyName = new AssemblyName(this.AssemblyFullName);
      this.AssemblyShortName = this.AssemblyName.Name;
      this.Version = this.AssemblyName.Version?.ToString();
      if (this.AssemblyName.CultureInfo == null) {
        // A missing culture becomes the invariant culture, whose name is empty. Afterwards
        // AssemblyName.CultureInfo is never null.
        this.AssemblyName.CultureInfo = new CultureInfo(string.Empty);
      }
      this.Culture = this.AssemblyName.CultureInfo.ToString();
      // "Culture=neutral" also parses to the invariant culture, so the raw text tells an explicit
      // neutral culture apart from none.
      if (string.IsNullOrEmpty(this.Culture) && assemblyQualifiedName.Contains("Culture")) {
        this.Culture = "neutral";
      }

      // The token is null when none is given and empty, giving "", for PublicKeyToken=null. Each
      // byte prints as two lowercase hex digits, so an 8-byte token gives 16 characters.
      byte[] tokenBytes = this.AssemblyName.GetPublicKeyToken();
      this.PublicKeyToken = tokenBytes?.Aggregate(
                              new StringBuilder(),
                              (sum, part) => sum.AppendFormat("{0:x2}", part)).ToString();
    }

    internal static bool IsSupportedAssemblyQualifiedName(string assemblyQualifiedName) {
      try {
        // Any exception from validation counts as unsupported.
        Check(assemblyQualifiedName);
      }
      catch (Exception) {
        return false;
      }
      return true;
    }

    internal static TypeAssemblyQualifiedName FromString(string assemblyQualifiedName) {
      return new TypeAssemblyQualifiedName(assemblyQualifiedName);
    }

    internal TypeAssemblyQualifiedName WithNewVersion(string version) {
      return new TypeAssemblyQualifiedName(ReplaceVersion(this.AssemblyQualifiedName, version));
    }

    internal TypeAssemblyQualifiedName WithNewVersionAndToken(string version, string publicKeyTokenString) {
      return new TypeAssemblyQualifiedName(ReplaceVersion(ReplacePublicKeyToken(this.AssemblyQualifiedName, publicKeyTokenString), version));
    }

    internal TypeAssemblyQualifiedName WithoutVersion() {
      return new TypeAssemblyQualifiedName(RemoveAssemblyVersion(this.AssemblyQualifiedName));
    }

    internal TypeAssemblyQualifiedName WithoutVersionAndPublicKey() {
      return new TypeAssemblyQualifiedName(RemoveAssemblyVersion(RemoveAssemblyPublicKeyToken(this.AssemblyQualifiedName)));
    }

    internal TypeAssemblyQualifiedName WithNewPublicKeyToken(string publicKeyTokenString) {
      return new TypeAssemblyQualifiedName(ReplacePublicKeyToken(this.AssemblyQualifiedName, publicKeyTokenString));
    }

    internal TypeAssemblyQualifiedName WithoutPublicKeyToken() {
      return new TypeAssemblyQualifiedName(RemoveAssemblyPublicKeyToken(this.AssemblyQualifiedName));
    }

    internal string FullTypeName { get; }

    internal string Namespace { get; }

    internal string ClassName { get; }

    internal string AssemblyFullName { get; }

    internal string AssemblyShortName { get; }

    internal string Version { get; }

    internal string Culture { get; }

    internal string PublicKeyToken { get; }

    internal AssemblyName AssemblyName { get; }

    internal string AssemblyQualifiedName { get; }

    private static string Check(string assemblyQualifiedName) {
      // Requires a comma, a dot before the first comma (so global-namespace types are rejected),
      // and text after the comma that AssemblyName can parse. Parser errors are rethrown as
      // ArgumentOutOfRangeException with the same message.
      assemblyQualifiedName = assemblyQualifiedName.CheckIsReadable("assemblyQualifiedName").Trim();
      if (assemblyQualifiedName.IndexOf(',') == -1) {
        throw new ArgumentOutOfRangeException("assemblyQualifiedName", $"assemblyQualifiedName does not contain an assembly name.");
      }

      if ((assemblyQualifiedName.Substring(0, assemblyQualifiedName.IndexOf(',')).LastIndexOf('.')) == -1) {
        throw new ArgumentOutOfRangeException("assemblyQualifiedName", $"assemblyQualifiedName does not contain a name space.");
      }

      try {
        new AssemblyName(assemblyQualifiedName.Substring(assemblyQualifiedName.IndexOf(',') + 1));
      }
      catch (Exception ex) {
        throw new ArgumentOutOfRangeException("assemblyQualifiedName", ex.Message);
      }
      return assemblyQualifiedName;
    }

    /// <summary>
    /// Remove Assembly public key token from string representation of full TypeName.
    /// </summary>
    /// <param name="assemblyQualifiedName">AssemblyQualified Name which might contain the PublicKeyToken.</param>
    /// <returns>AssemblyQualified Name without any occurrences off PublicKeyToken.</returns>
    private static string RemoveAssemblyPublicKeyToken(string assemblyQualifiedName) {
      return PublicKeyTokenPattern.Replace(assemblyQualifiedName, string.Empty);
    }

    /// <summary>
    /// Remove Assembly Version from string representation of full TypeName.
    /// </summary>
    /// <param name="assemblyQualifiedName">AssemblyQualified Name which might contain the Version.</param>
    /// <returns>AssemblyQualified Name without any occurrences off Version.</returns>
    private static string RemoveAssemblyVersion(string assemblyQualifiedName) {
      return VersionPattern.Replace(assemblyQualifiedName, string.Empty);
    }

    private static string ReplacePublicKeyToken(string assemblyQualifiedName, string publicKeyTokenString) {
      if (PublicKeyTokenPattern.IsMatch(assemblyQualifiedName)) {
        // Only a 16-digit hex value matches. The prefix group keeps the original comma, spacing
        // and key, so only the digits change.
        return PublicKeyTokenPattern.Replace(assemblyQualifiedName, "${PublicKeyTokenPrefix}" + publicKeyTokenString);
      }

      // Inserting at Length appends. Collapsing ",," covers a name that already ended with a
      // comma.
      return assemblyQualifiedName.Insert(assemblyQualifiedName.Length, $", PublicKeyToken={publicKeyTokenString}")
                                  .Replace(",,", ",");
    }

    private static string ReplaceVersion(string assemblyQualifiedName, string version) {
      if (VersionPattern.IsMatch(assemblyQualifiedName)) {
        return VersionPattern.Replace(assemblyQualifiedName, "${VersionPrefix}" + version);
      }

      // Version should be inserted just before the next comma (and if no comma is found before the end)
      int position = assemblyQualifiedName.IndexOf(',', assemblyQualifiedName.IndexOf(',') + 1);
      // The version goes before the second comma, right after the assembly simple name: "A.B, Asm,
      // Culture=neutral" becomes "A.B, Asm, Version=2.0, Culture=neutral". With no second comma it
      // is appended.
      if (position == -1) {
        position = assemblyQualifiedName.Length;
      }

      return assemblyQualifiedName.Insert(position, $", Version={version}");
    }

    /// <summary>
    /// Built once and shared by all instances. The atomic group stops backtracking inside the 16
    /// digits.
    /// </summary>
    private static Regex PublicKeyTokenPattern {
      get;
    } = new Regex(
          $"(?<PublicKeyTokenPrefix>,*\\s*PublicKeyToken=)(?<PublicKeyTokenValue>(?>[A-Fa-f0-9]{{16}}))", RegexOptions.Compiled);

    /// <summary>
    /// ExplicitCapture keeps only named groups, and VersionPrefix is what ReplaceVersion reuses.
    /// </summary>
    private static Regex VersionPattern {
      get;
    } = new Regex($"(?<VersionPrefix>,*\\s*Version=)((\\d+\\.?){{2,3}}(\\d){{1,10}})", RegexOptions.Compiled | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

  }
}
