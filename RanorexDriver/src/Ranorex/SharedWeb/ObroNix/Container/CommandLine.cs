/*
 * Splits a command-line string into positional arguments and named parameters in one left-to-right
 * scan driven by a small state machine. The constructor switches between whitespace, name, value,
 * quoted-value and argument states. It cuts each finished token out with GetStr and stores it
 * through AddToDicts or in the argument list. Names are lowercased and trimmed, while values and
 * arguments keep their text. GetOrDefault reads the last value stored for a name and converts it.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.SharedWeb.ObroNix.Container
{
    /// <summary>
    /// Parses command-lines into a <see cref="IDictionary{String, String}"/>.
    ///
    /// Syntax of the command-line:
    /// cmdLine ::= (param|ARG) (WS+ param|WS+ ARG)*
    /// param ::= (DASH DASH? IDENT|SLASH IDENT) ASSIGN value
    /// value ::= (QUOT_STR | STR)?
    ///
    /// IDENT ::= [^\/\-\s"=]+
    /// QUOT_STR ::= '"' ([^"] | '\' CHAR) '"'
    /// STR ::= [^"\s]+
    /// ARG ::= QUOT_STR | STR
    ///
    /// WS ::= [\s\n\r\t]
    ///
    /// DASH ::= '-'
    /// SLASH ::= '/'
    /// </summary>
    public class CommandLine
    {
        /// <summary>
        /// Every value for a name, in order of appearance: -a=1 -a=2 gives ["1", "2"] here, while
        /// the single-value map keeps only "2".
        /// </summary>
        readonly Dictionary<string, List<string>> parameterLists;
        readonly Dictionary<string, string> parameters;
        readonly List<string> args;

        public CommandLine(string cmdLine)
        {
            parameterLists = new Dictionary<string, List<string>>();
            parameters = new Dictionary<string, string>();
            args = new List<string>();

            // start marks the first character of the current token: the dash or slash of a name,
            // or the first character of an argument. tokenStart marks the separator or the opening
            // quote of a value.
            ParseState state = ParseState.WS;
            int start = 0, tokenStart = 0;
            bool quotTok = false;
            // When an unquoted value runs into a quote, quotTok is set and lastQuot keeps that
            // quote's position, so the text on both sides can be joined without it.
            int lastQuot = 0;

            // Any exception from the scan, including the one a null input causes, is rethrown
            // wrapped with the command-line text.
            try
            {
                for (int i = 0; i < cmdLine.Length; i++)
                {
                    char c = cmdLine[i];
                    char next = i < cmdLine.Length - 1 ? cmdLine[i + 1] : '\0';

                    switch (state)
                    {
                        case ParseState.WS:
                            {
                                bool idDel = c == '/' || c == '-';
                                if (!char.IsWhiteSpace(c) && !idDel)
                                {
                                    // A one-character argument at the very end is added at once,
                                    // because the loop stops before the Arg state would see it; in
                                    // "x y" the y is added here.
                                    if (c == '"') { state = ParseState.QuotArg; start = i + 1; }
                                    else { state = ParseState.Arg; start = i; if (next == '\0') args.Add(GetStr(cmdLine, start, i + 1, false)); }
                                }

                                if (!char.IsWhiteSpace(c) & idDel) { state = ParseState.Ident; start = i; }
                            }
                            break;
                        case ParseState.Ident:
                            {
                                // A name ended by whitespace or by the end of input is a flag with
                                // an empty value. The cut may include the trailing space, which
                                // the trim in GetStr removes, so "/v " gives key "v".
                                if (char.IsWhiteSpace(c) || next == '\0')
                                {
                                    state = ParseState.WS;
                                    AddToDicts(GetStr(cmdLine, start + 1, i + 1, true), string.Empty);
                                }

                                else if (c == ':' || c == '=')
                                {
                                    quotTok = false;
                                    // tokenStart points at the opening quote and i++ skips it, so
                                    // QuotValue begins on the first character inside the quotes.
                                    if (next == '"')
                                    {
                                        state = ParseState.QuotValue;
                                        tokenStart = i + 1;
                                        i++;
                                    }
                                    else
                                    {
                                        state = ParseState.Value;
                                        tokenStart = i;
                                    }
                                }
                            }
                            break;
                        case ParseState.Value:
                            {
                                // For -port=80 followed by a space, the key runs from after the
                                // dash to the separator ("port") and the value from after the
                                // separator to the space ("80"). At the end of input the end index
                                // gains one, so the last character is kept.
                                if (char.IsWhiteSpace(c) || next == '\0')
                                {
                                    state = ParseState.WS;
                                    AddToDicts(GetStr(cmdLine, start + 1, tokenStart, true),
                                               GetStr(cmdLine, tokenStart + 1, i + (next == '\0' ? 1 : 0), false));
                                }

                                else if (c == '"' && next != '"') { state = ParseState.QuotValue; quotTok = true; lastQuot = i; }
                            }
                            break;
                        case ParseState.QuotValue:
                            {
                                if ((c == '"' && next != '"') || next == '\0')
                                {
                                    state = ParseState.WS;

                                    // Without quotTok the value is the text between the quotes.
                                    // With it, the parts before and after lastQuot are joined, so
                                    // -x=a"b c" yields "ab c".
                                    string val = !quotTok ? GetStr(cmdLine, tokenStart + 1, i, false)
                                        : (GetStr(cmdLine, tokenStart + 1, lastQuot, false) + GetStr(cmdLine, lastQuot + 1, i, false));

                                    AddToDicts(GetStr(cmdLine, start + 1, tokenStart - 1 + (quotTok ? 1 : 0), true), val);
                                }
                                else if (c == '"' && next == '"')
                                {
                                    // A doubled quote is an escaped quote: both characters are
                                    // skipped here, and GetStr later turns "" into a single ".
                                    i++;
                                }
                            }
                            break;

                        case ParseState.Arg:
                            {
                                if (char.IsWhiteSpace(c) || next == '\0')
                                {
                                    state = ParseState.WS;
                                    args.Add(GetStr(cmdLine, start, i + (next == '\0' ? 1 : 0), false));
                                }
                            }
                            break;
                        case ParseState.QuotArg:
                            {
                                if ((c == '"' && next != '"') || next == '\0')
                                {
                                    state = ParseState.WS;
                                    args.Add(GetStr(cmdLine, start, i, false));
                                }
                                else if (c == '"' && next == '"')
                                {
                                    i++;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to parse command line '" + cmdLine + "'.", e);
            }
        }

        enum ParseState
        {
            WS, Ident, Value, QuotValue, Arg, QuotArg
        }
        /// <summary>
        /// Cuts the range [k, i) and collapses each doubled quote. For names it also lowercases
        /// with the invariant culture and trims.
        /// </summary>
        static string GetStr(string cmdLine, int k, int i, bool cleanup)
        {
            var str = cmdLine.Substring(k, i - k).Replace("\"\"", "\"");
            if (cleanup) return str.ToLowerInvariant().Trim();
            return str;
        }

        static CommandLine environmentCommandLine;

        /// <summary>
        /// Parsed from Environment.CommandLine on first access and reused afterwards.
        /// </summary>
        public static CommandLine EnvironmentCommandLine =>
            environmentCommandLine ?? (environmentCommandLine = new CommandLine(Environment.CommandLine));

        public IDictionary<string, List<string>> ParameterLists => parameterLists;
        public IDictionary<string, string> Parameters => parameters;
        public IList<string> Arguments => args;

        void AddToDicts(string key, string val)
        {
            if (parameterLists.TryGetValue(key, out var list))
            {
                list.Add(val);
            }
            else
            {
                list = new List<string>() { val };
                parameterLists[key] = list;
            }

            parameters[key] = val;
        }

        /// <summary>
        /// Query and convert a parameter.
        /// </summary>
        /// <typeparam name="T">Type to convert the parameter to.</typeparam>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="def">The default value.</param>
        /// <returns>The converted parameter value, or <paramref name="def"/>
        /// if the paramater is not defined.</returns>
        public T GetOrDefault<T>(string name, T def)
        {
            // Names were stored lowercased and this lookup is case-sensitive, so only a lowercase
            // name matches. A flag's empty value converted to a number throws instead of returning
            // def.
            if (parameters.TryGetValue(name, out var value))
            {
                return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }

            return def;
        }
    }
}
