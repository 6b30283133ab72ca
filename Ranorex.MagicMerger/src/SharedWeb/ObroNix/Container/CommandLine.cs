using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ranorex.SharedWeb.ObroNix.Container {
  /// <summary>
  /// The Commmand line class provides dictionaries for the command line
  /// arguments and options.
  /// The default format for options on the command line is /name:value or
  /// -name:value, where a Arg always starts with an slash or dash.
  /// Alterantivly /name=value or -name=value can be used.
  /// </summary>
  public class CommandLine {
    /// <summary>
    /// WS is between tokens, Ident is an option name after "/" or "-", Value and QuotValue are its
    /// value, Arg and QuotArg are plain arguments.
    /// </summary>
    enum ParseState {
      WS,
      Ident,
      Value,
      QuotValue,
      Arg,
      QuotArg
    }

    /// <summary>
    /// Built lazily on first access and cached without locking, so concurrent first calls may parse
    /// twice.
    /// </summary>
    static CommandLine environmentCommandLine;

    readonly Dictionary<string, List<string>> parameterLists;
    readonly Dictionary<string, string> parameters;
    readonly List<string> args;

    /// <summary>
    /// Creates a new CommandLine instance from the specified string.
    /// </summary>
    /// <param name="cmdLine">Command line string</param>
    public CommandLine(string cmdLine) {
      parameterLists = new Dictionary<string, List<string>>();
      parameters = new Dictionary<string, string>();
      args = new List<string>();
      var state = ParseState.WS;
      int iBegin = 0, kBegin = 0;
      bool multiValue = false;
      int multiValueStart = 0;
      try {
        for(int i = 0; i < cmdLine.Length; i++) {
          char c = cmdLine[i];
          // '\0' marks the final character, which each state uses to flush its token.
          char next = (i < cmdLine.Length - 1) ? cmdLine[i + 1] : '\0';
          if(state == ParseState.WS) {
            // A "/" or "-" at the start of a token always begins an option, so a plain argument
            // cannot start with either.
            bool slash = (c == '/' || c == '-');
            if(!Char.IsWhiteSpace(c) && !slash) {
              // we have a non-WS char
              if(c == '"')
                state = ParseState.QuotArg;
              else
                state = ParseState.Arg;
              iBegin = (c == '"') ? i + 1 : i;
              if(state == ParseState.Arg && next == '\0') {
                state = ParseState.WS;
                args.Add(GetStr(cmdLine, iBegin, i + 1, false));
              }
            }

            if(!Char.IsWhiteSpace(c) & slash) {
              state = ParseState.Ident;
              iBegin = i;
            }
          } else if(state == ParseState.Ident) {
            if(Char.IsWhiteSpace(c) || next == '\0') {
              state = ParseState.WS;
              // Names are lowercased and trimmed; "/Flag" is stored as "flag" with an empty value.
              AddToDicts(GetStr(cmdLine, iBegin + 1, i + 1, true), string.Empty);
            } else if(c == ':' || c == '=') {
              multiValue = false;
              // valueless params are possible and recognized like "/flag"
              if(next == '"') {
                // quoted value field -> one "" are part of the identifier!!
                state = ParseState.QuotValue;
                // kBegin points at the opening quote, so the value starts at kBegin + 1 and the
                // name ends at kBegin - 1.
                kBegin = i + 1;
                i++; // jump over "
              } else {
                state = ParseState.Value;
                // kBegin points at the separator; the name is iBegin + 1 up to kBegin and the
                // value starts after it.
                kBegin = i;
              }
            }
          } else if(state == ParseState.Value) {
            if(Char.IsWhiteSpace(c) || next == '\0') {
              state = ParseState.WS;
              // At the final character the end index is i + 1 so that character is kept; otherwise
              // i is the whitespace and is excluded.
              AddToDicts(GetStr(cmdLine, iBegin + 1, kBegin, true), GetStr(cmdLine, kBegin + 1, i + (next == '\0' ? 1 : 0), false));
            } else if(c == '"' && next != '"') {
              state = ParseState.QuotValue;
              multiValue = true;
              // A quote inside an unquoted value, as in /a:x"y z", starts quoting; the value is
              // the text before and after that quote joined, giving "xy z".
              multiValueStart = i;
              continue;
            }
          } else if(state == ParseState.QuotValue) {
            if((c == '"' && next != '"') || next == '\0') {
              state = ParseState.WS;
              // add without tailing "
              var valueString = multiValue ? GetStr(cmdLine, kBegin + 1, multiValueStart, false) + GetStr(cmdLine, multiValueStart + 1, i, false) : GetStr(cmdLine, kBegin + 1, i, false);
              // In the multi-value case kBegin points at the separator, not a quote, so the name
              // end shifts by one.
              AddToDicts(GetStr(cmdLine, iBegin + 1, kBegin - 1 + (multiValue ? 1 : 0), true), valueString);
            } else if(c == '"' && next == '"') {
              // escaped ""
              i++; // jump over next
            }
          } else if(state == ParseState.Arg) {
            if(Char.IsWhiteSpace(c) || next == '\0') {
              state = ParseState.WS;
              // A trailing character is kept by using i + 1 as the end at the end of the string.
              args.Add(GetStr(cmdLine, iBegin, i + (next == '\0' ? 1 : 0), false));
            }
          } else if(state == ParseState.QuotArg) {
            if((c == '"' && next != '"') || next == '\0') {
              state = ParseState.WS;
              // add without tailing "
              args.Add(GetStr(cmdLine, iBegin, i, false));
            } else if(c == '"' && next == '"') {
              // escaped ""
              i++; // jump over next
            }
          }
        }
      } catch(Exception e) {
        // Any parsing failure, including a null command line, is rethrown with the whole line in
        // the message.
        throw new Exception("Failed to parse command line '" + cmdLine + "'.", e);
      }
    }

    /// <summary>
    /// Obtains the command line of the environment process.
    /// </summary>
    public static CommandLine EnvironmentCommandLine => environmentCommandLine ?? (environmentCommandLine = new CommandLine(Environment.CommandLine));

    /// <summary>
    /// Provides a dictionary of command line options. The key is the Arg and
    /// the value a list of option arguments. If the option has no args the
    /// a empty string is added to the list.
    /// </summary>
    public IDictionary<string, List<string>> ParameterLists => parameterLists;

    /// <summary>
    /// Provides a dictionary of command line options. The key is the Arg and
    /// the value the last option argument. If the option has no args the
    /// value is an empty string.
    /// </summary>
    public IDictionary<string, string> Parameters => parameters;

    /// <summary>
    /// Provides a list of command line arguments.
    /// </summary>
    public IList<string> Arguments => args;

    /// <summary>
    /// Returns an argument from the dictionary or the default.
    /// </summary>
    /// <typeparam name="T">Type of the argument</typeparam>
    /// <param name="name">Name of the argument</param>
    /// <param name="def">Default value</param>
    /// <returns>Argument of the given type if possible; default otherwise</returns>
    public T GetOrDefault<T>(string name, T def) => parameters.TryGetValue(name, out string val) ? (T)Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture) : def;

    /// <summary>
    /// Both indices are absolute; doubled quotes collapse to one, and option names are lowercased
    /// and trimmed.
    /// </summary>
    static string GetStr(string cmdLine, int k, int i, bool cleanup) {
      string s = cmdLine.Substring(k, i - k).Replace("\"\"", "\"");
      return cleanup ? s.ToLowerInvariant().Trim() : s;
    }

    void AddToDicts(string key, string val) {
      if(parameterLists.TryGetValue(key, out List<string> lst)) {
        lst.Add(val);
      } else {
        lst = new List<string> { val };
        parameterLists[key] = lst;
      }
      // ParameterLists keeps every occurrence in order; Parameters keeps only the last, so "/a:1
      // /a:2" gives ["1", "2"] and "2".
      parameters[key] = val;
    }
  }
}
