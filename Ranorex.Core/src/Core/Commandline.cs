using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ranorex.Common.Extensions;
using Ranorex.Libs.Linq;

#pragma warning disable 1591

namespace Ranorex.Core {
/// <summary>
/// Parser for the environment command-line as well as createable command-line strings.
/// </summary>
/// <remarks>
/// <para>Parses command-lines of the form:</para>
/// <para>file.exe first second third /f1:val1 /f2:"val ""22 with spaces""" /f3 /f4:VAL4 /f1:val1_2</para>
/// <para>into:</para>
/// <para>Arguments:</para>
///  <para>  - first</para>
/// <para>  - second</para>
/// <para>  - third</para>
/// <para>Parameters:</para>
/// <para>  f1 -> val1</para>
/// <para>  f2 -> val "22 with spaces</para>
/// <para>  f3 -> ""</para>
/// <para>  f4 -> VAL4</para>
/// <para>ParameterLists:</para>
/// <para>  f1 -> {val1, val1_2}</para>
/// <para>  f2 -> {val "22 with spaces}</para>
/// <para>  f3 -> {""}</para>
/// <para>  f4 -> {VAL4}</para>
/// <para>"Arguments" are quoted with a '"' if spaces are contained.</para>
/// <para>A '"' in a "Parameter" is expressed by a double '"'.</para>
/// </remarks>
public class CommandLine {
    public CommandLine(string cmdLine) {
        // Switch names are compared ignoring case; they are also lowercased during parsing.
        parameterLists = new Dictionary<string, List<string>>(System.StringComparer.OrdinalIgnoreCase);
        parameters = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
        args = new List<string>();

        ParseState state = ParseState.WS;
        // start of a single word argument/key/value
        int i0 = 0;
        // start of a multi word value (within '"')
        int i1 = 0;
        // single word value of key
        bool singleWordValue = false;
        // multi word arg (within '"')
        bool multiWordArg = false;
        // inner index of '"' within quoted value
        int valQuote = 0;

        try {
            for (int i = 0; i < cmdLine.Length; i++) {
                char c = cmdLine[i];
                // '\0' marks the end of input, so the last character closes whatever token is
                // open.
                char cNext = i < cmdLine.Length - 1 ? cmdLine[i + 1] : '\0';

                if (state == ParseState.WS) // allowed chars: space, param
                {
                    // A switch starts with '/' or '-', optionally preceded by a quote when the
                    // whole switch is quoted. An argument such as -5 is therefore read as a
                    // switch.
                    bool specialCaseSlash = c == '/' || c == '-';
                    bool specialCaseQuoteSlash = c == '"' && (cNext == '/' || cNext == '-');

                    if (!char.IsWhiteSpace(c) && !specialCaseSlash && !specialCaseQuoteSlash) {
                        if (c == '"') {
                            state = ParseState.QuotArg;
                            i0 = i + 1;
                        } else {
                            state = ParseState.Arg;
                            i0 = i;
                            if (cNext == '\0') {
                                state = ParseState.WS;
                                args.Add(GetStr(cmdLine, i0, i + 1, CleanUpOption.Trim));
                            }
                        }
                    }
                    // The | binds tighter than &&, so this reads as not whitespace and (slash or
                    // quoted slash).
                    if (!char.IsWhiteSpace(c) && specialCaseSlash | specialCaseQuoteSlash) {
                        state = ParseState.Ident;
                        // i0 points at the slash; key extraction starts at i0 + 1 to skip it.
                        i0 = i + (specialCaseQuoteSlash ? 1 : 0);
                        multiWordArg = specialCaseQuoteSlash;
                    }
                } else if (state == ParseState.Ident) {
                    // A switch with no ':' or '=' is stored with an empty string value, e.g. /f3.
                    if (char.IsWhiteSpace(c) || cNext == '\0') {
                        state = ParseState.WS;
                        AddToDicts(
                            GetStr(cmdLine, i0 + 1, i + 1,    CleanUpOption.TrimToLowerInvariant),
                            string.Empty
                        );
                    } else if (c == ':' || c == '=') {
                        singleWordValue = false;
                        // For a quoted value i1 points at the opening quote, which is skipped
                        // here.
                        if (cNext == '"') {
                            state = ParseState.QuotValue;
                            i1 = i + 1;
                            i++;
                        } else if (multiWordArg) {
                            state = ParseState.QuotValue;
                            i1 = i;
                        } else {
                            state = ParseState.Value;
                            i1 = i;
                        }
                    }
                } else if (state == ParseState.Value) {
                    if (char.IsWhiteSpace(c) || cNext == '\0') {
                        state = ParseState.WS;
                        AddToDicts(
                            GetStr(cmdLine, i0 + 1, i1,         CleanUpOption.TrimToLowerInvariant),
                            GetStr(cmdLine, i1 + 1, i + (cNext == '\0' ? 1 : 0),   CleanUpOption.Trim)
                        );
                    } else if (c == '"') {
                        state = ParseState.QuotValue;
                        singleWordValue = true;
                        valQuote = i;
                    }
                } else if (state == ParseState.QuotValue) {
                    if (c == '"' && cNext != '"' || cNext == '\0') {
                        state = ParseState.WS;

                        string val = null;
                        if (!singleWordValue || multiWordArg) {
                            val = GetStr(cmdLine, i1 + 1, i, CleanUpOption.None);
                        } else {
                            val =
                                GetStr(cmdLine, i1 + 1, valQuote, CleanUpOption.None)
                                 + GetStr(cmdLine, valQuote + 1, i, CleanUpOption.None);
                        }
                        AddToDicts(
                            GetStr(cmdLine, i0 + 1, i1 - 1 + (singleWordValue?1:0) + (multiWordArg?1:0),       CleanUpOption.TrimToLowerInvariant),
                            val
                        );

                        multiWordArg = false;
                    } else if (c == '"' && cNext == '"') {
                        i++;
                    }
                } else if (state == ParseState.Arg) {
                    if (char.IsWhiteSpace(c) || cNext == '\0') {
                        state = ParseState.WS;
                        // The end index includes the current character only at end of input;
                        // otherwise that character is the separating whitespace.
                        args.Add(GetStr(cmdLine, i0, i + (cNext == '\0' ? 1 : 0),
                                        CleanUpOption.Trim));
                    }
                } else if (state == ParseState.QuotArg) {
                    if (c == '"' && cNext != '"' || cNext == '\0') {
                        state = ParseState.WS;
                        args.Add(GetStr(cmdLine, i0, i,
                                        CleanUpOption.None));
                    } else if (c == '"' && cNext == '"') {
                        i++;
                    }
                }
            }
        } catch (Exception e) {
            throw new RanorexException(
                string.Concat(
                    "Failed to parse command line '",
                    cmdLine, "'."
                ),
                e
            );
        }
    }

    public static CommandLine EnvironmentCommandLine {
        get {
            // Parsed once on first access without a lock. All callers share one instance, so
            // changes made through Set or Remove are seen everywhere.
            return environmentCommandLine ?? (environmentCommandLine = new CommandLine(System.Environment.CommandLine));
        }
    }

    /// <summary>
    /// Dictionary of all command-line parameter lists (keyed by parameter names).
    /// </summary>
    public IDictionary<string, List<string>> ParameterLists {
        get { return parameterLists; }
    }

    /// <summary>
    /// Dictionary of all command-line parameters (keyed by parameter names).
    /// </summary>
    public IDictionary<string, string> Parameters {
        get { return parameters; }
    }

    /// <summary>
    /// List of all command-line arguments.
    /// </summary>
    public IList<string> Arguments {
        get { return args; }
    }

    /// <summary>
    /// String representation of the current command-line.
    /// </summary>
    /// <remarks>
    /// Output lists the arguments first, then the parameters, each in alphabetical order.
    /// </remarks>
    /// <returns>String representation of the current command-line.</returns>
    public override string ToString() {
        StringBuilder str = new StringBuilder();
        // Arguments are sorted, so their original order is not kept in the output.
        foreach (var arg in Arguments.OrderBy(k => k)) {
            str.Append($" {arg.QuoteIfNeeded()}");
        }
        foreach (var key in ParameterLists.Keys.OrderBy(k => k)) {
            List<string> vals = ParameterLists[key];
            // A null list, as left by Set(key), is written as a bare switch.
            if (vals is null) {
                vals = new List<string>();
                vals.Add(null);
            }
            foreach (var val in vals.OrderBy(v => v)) {
                // Null or whitespace values are written as a bare /key, which parses back to an
                // empty string.
                if (val.IsNullOrWhiteSpace()) {
                    str.Append($" /{key}");
                } else {
                    str.Append($" /{key}:{val.QuoteIfNeeded()}");
                }
            }
        }
        return str.ToString().Trim();
    }

    /// <summary>
    /// Argument removal matches the first occurrence exactly and with case; the dictionary removals
    /// ignore case.
    /// </summary>
    internal void Remove(string name) {
        this.Arguments.Remove(name);
        this.Parameters.Remove(name);
        this.ParameterLists.Remove(name);
    }

    internal void RemoveExecutableArgument() {
        // is there a first argument and the first argument ends with .exe ?
        if (Arguments.Any() && Arguments.First().ToLowerInvariant().EndsWith(".exe")) {
            this.Arguments.RemoveAt(0);
        }
    }

    /// <summary>
    /// Replaces any earlier values for the key with this single one.
    /// </summary>
    internal void Set(string key, string value) {
        this.Parameters[key] = value;
        this.ParameterLists[key] = new List<string> { value };
    }

    internal void Set(string key) {
        // Leaves a null list, so readers of ParameterLists must allow for that.
        this.Parameters[key] = null;
        this.ParameterLists[key] = null;
    }

    static string GetStr(string cmdLine, int k, int i, CleanUpOption cleanup) {
        // Every extracted piece, keys and arguments included, has "" collapsed to a single quote.
        string str = cmdLine.Substring(k, i - k).Replace("\"\"", "\"");
        if (cleanup == CleanUpOption.Trim) {
            str = str.Trim();
        }
        if (cleanup == CleanUpOption.TrimToLowerInvariant) {
            str = str.ToLowerInvariant().Trim();
        }
        return str;
    }

    private void AddToDicts(string key, string val) {
        // Removes quotes left around the key by the quoted-switch form.
        key = key.Trim('"');
        // Repeated switches accumulate in ParameterLists while Parameters keeps the last value,
        // e.g. /f1:a /f1:b gives f1 -> b and {a, b}.
        if (!this.parameterLists.TryGetValue(key, out List<string> list)) {
            list = new List<string>() { val };
            this.parameterLists[key] = list;
        }
        else {
            list.Add(val);
        }

        this.parameters[key] = val;
    }

    readonly Dictionary<string, List<string>> parameterLists;
    readonly Dictionary<string, string> parameters;
    readonly List<string> args;

    private enum CleanUpOption {
        None,
        Trim,
        TrimToLowerInvariant
    }
    enum ParseState {
        WS,
        Ident,
        Value,
        QuotValue,
        Arg,
        QuotArg
    }

    private static CommandLine environmentCommandLine;
}
}
