/*
 * Parses a command-line string in one pass with a small state machine, splitting it into
 * parameters introduced by '/' or '-' and plain arguments. Each character is handled with one
 * character of lookahead, where '\0' marks the current character as the last, and finished tokens
 * are cut out by GetStr. Parameters go through AddToDicts into two maps under lower-cased, trimmed
 * names, while arguments keep their case and order. Values and arguments may be quoted, and a
 * doubled quote inside stands for one quote.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ranorex.SharedWeb.ObroNix.Container
{
    /// <summary>
    /// Command line parser. Recognizes key-value and arguments.
    /// Key-value parameters are stored with their names converted to lowercase.
    /// Arguments are parsed according to CmdLine parsing rules.
    /// </summary>
    public class CommandLine
    {
        private static CommandLine environmentCommandLine;

        /// <summary>
        /// Holds every value given for a name, in order of appearance; for example, "/v=1 /v=2"
        /// gives v → [1, 2].
        /// </summary>
        private readonly Dictionary<string, List<string>> parameterLists;
        /// <summary>
        /// Holds only the last value for each name, so the same input gives v → 2. A parameter
        /// without a value maps to the empty string.
        /// </summary>
        private readonly Dictionary<string, string> parameters;
        private readonly List<string> args;

        public CommandLine(string cmdLine)
        {
            parameterLists = new Dictionary<string, List<string>>();
            parameters = new Dictionary<string, string>();
            args = new List<string>();

            var state = ParseState.WS;
            // idx marks the start of the current token: the '/' or '-' of a parameter, or the
            // first character of an argument. start is the position of the ':' or '=', or of the
            // opening quote. idx2 is a quote inside a partly quoted value, and concat tells
            // whether such a quote was seen.
            int idx = 0, start = 0;
            bool concat = false;
            int idx2 = 0;

            try
            {
                for (int i = 0; i < cmdLine.Length; i++)
                {
                    var c = cmdLine[i];
                    var n = i < cmdLine.Length - 1 ? cmdLine[i + 1] : '\0';

                    switch (state)
                    {
                        case ParseState.WS:
                            {
                                // A '/' or '-' starts a parameter only between tokens, so an
                                // argument such as "-5" is read as a parameter named 5.
                                bool isParamStart = c == '/' || c == '-';
                                if (!Char.IsWhiteSpace(c) && !isParamStart)
                                {
                                    // A one-character unquoted argument at the very end is added
                                    // at once, because the Arg state is never entered for it.
                                    if (c == '"') { state = ParseState.QuotArg; idx = i + 1; }
                                    else { state = ParseState.Arg; idx = i; if (n == '\0') args.Add(GetStr(cmdLine, idx, i + 1, false)); }
                                }
                                if (!Char.IsWhiteSpace(c) && isParamStart)
                                {
                                    state = ParseState.Ident;
                                    idx = i;
                                }
                                break;
                            }

                        case ParseState.Ident:
                            {
                                if (Char.IsWhiteSpace(c) || n == '\0')
                                {
                                    // This parameter has no value
                                    state = ParseState.WS;
                                    // The name runs from after the prefix through the current
                                    // character and is then lower-cased and trimmed, which drops
                                    // the whitespace: "/V x" gives v with an empty value.
                                    AddToDicts(GetStr(cmdLine, idx + 1, i + 1, true), String.Empty);
                                }
                                else if (c == ':' || c == '=')
                                {
                                    concat = false;
                                    if (n == '"')
                                    {
                                        // Parameter value is quoted
                                        state = ParseState.QuotValue;
                                        // start points at the opening quote, which i++ skips, so
                                        // the quoted text begins at start + 1.
                                        start = i + 1;
                                        i++; // Skip quotation mark as it is not part of the actual value
                                    }
                                    else
                                    {
                                        // Normal parameter value
                                        state = ParseState.Value;
                                        start = i;
                                    }
                                }
                                break;
                            }

                        case ParseState.Value:
                            {
                                if (Char.IsWhiteSpace(c) || n == '\0')
                                {
                                    // Last character may not be whitespace:
                                    // This is a normal value
                                    state = ParseState.WS;
                                    // The name lies between the prefix and the separator. The
                                    // value runs from after the separator up to the whitespace, or
                                    // through the last character at the end: "/out=a.txt" gives
                                    // out → a.txt.
                                    AddToDicts(GetStr(cmdLine, idx + 1, start, true), GetStr(cmdLine, start + 1, i + (n == '\0' ? 1 : 0), false));
                                }
                                else if (c == '"' && n != '"')
                                {
                                    // Quotation mark starts a quoted part of the value
                                    state = ParseState.QuotValue;
                                    // A quote inside an unquoted value, as in /p=ab"c d", keeps
                                    // the part from start to idx2 and continues in QuotValue,
                                    // where both parts are joined.
                                    concat = true;
                                    idx2 = i;
                                }
                                break;
                            }

                        case ParseState.QuotValue:
                            {
                                if (c == '"' && n != '"' || n == '\0')
                                {
                                    // Closing quotation mark or end of string
                                    state = ParseState.WS;
                                    // Without concat, start is the opening quote, so /p="x y"
                                    // yields x y. With concat, start is the separator, so /p=ab"c
                                    // d" yields abc d. The name ends at start - 1 or start
                                    // respectively, which is the separator in both cases.
                                    var val = !concat ?
                                        GetStr(cmdLine, start + 1, i, false) :
                                        GetStr(cmdLine, start + 1, idx2, false) + GetStr(cmdLine, idx2 + 1, i, false);
                                    AddToDicts(GetStr(cmdLine, idx + 1, start - 1 + (concat ? 1 : 0), true), val);
                                }
                                else if (c == '"' && n == '"')
                                {
                                    // Embedded quotation mark
                                    i++; // Skip duplication
                                }
                                break;
                            }
                        case ParseState.Arg:
                            {
                                if (Char.IsWhiteSpace(c) || n == '\0')
                                {   // Last character may not be whitespace
                                    state = ParseState.WS;
                                    // At the end of the input the last character belongs to the
                                    // argument; otherwise the whitespace ends it.
                                    args.Add(GetStr(cmdLine, idx, i + (n == '\0' ? 1 : 0), false));
                                }
                                break;
                            }

                        case ParseState.QuotArg:
                            {
                                if (c == '"' && n != '"' || n == '\0')
                                {   // Closing quotation mark or end of string
                                    state = ParseState.WS;
                                    // idx is just past the opening quote and i is the closing
                                    // quote, so the quotes are not part of the argument.
                                    args.Add(GetStr(cmdLine, idx, i, false));
                                }
                                else if (c == '"' && n == '"')
                                {   // Embedded quotation mark
                                    i++; // Skip duplication
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null string, is rethrown with the input in the message.
                throw new Exception("Failed to parse command line '" + cmdLine + "'.", ex);
            }
        }

        public static CommandLine EnvironmentCommandLine
        {
            // Parsed on first access and kept afterwards. Environment.CommandLine includes the
            // program's own path, which becomes the first argument.
            get { return environmentCommandLine ?? (environmentCommandLine = new CommandLine(Environment.CommandLine)); }
        }

        public IDictionary<string, List<string>> ParameterLists
        {
            get { return parameterLists; }
        }

        public IDictionary<string, string> Parameters
        {
            get { return parameters; }
        }

        public IList<string> Arguments
        {
            get { return args; }
        }

        public T GetOrDefault<T>(string name, T def)
        {
            // The lookup uses the name exactly as given, and stored names are lower-case, so
            // callers must pass lower case. Conversion uses the invariant culture and throws on
            // text it cannot convert, such as an empty value read as int.
            if (parameters.TryGetValue(name, out string val))
            {
                return (T)Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture);
            }

            return def;
        }

        /// <summary>
        /// Translate a portion of string into new string. Embedded quotes must be denoted as double quotation marks,
        /// this function translates them to single quotation marks.
        /// </summary>
        private static string GetStr(string cmdLine, int k, int i, bool cleanup)
        {
            // k is inclusive and i exclusive. Doubled quotes become single ones, and cleanup,
            // which is used for names, lower-cases and trims.
            var temp = cmdLine.Substring(k, i - k).Replace("\"\"", "\"");
            return cleanup ? temp.ToLowerInvariant().Trim() : temp;
        }

        private void AddToDicts(string key, string val)
        {
            if (parameterLists.TryGetValue(key, out var pList))
            {
                pList.Add(val);
            }
            else
            {
                pList = new List<string>
                {
                    val
                };

                parameterLists[key] = pList;
            }
            parameters[key] = val;
        }

        private enum ParseState
        {
            WS,
            Ident,
            Value,
            QuotValue,
            Arg,
            QuotArg
        }
    }
}
