/*
 * Replaces each $(name) tag in a text with the value of that variable, using one snapshot of the
 * variable service taken at the start of each call. A single pass runs a two-state scanner. In
 * Normal state it copies characters until "$(" opens a tag. In Var state it builds the name until
 * ")" closes the tag and then writes the escaped value. Line and column are tracked only to place
 * error messages.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Core;

namespace Ranorex.Core.Variables
{
    /// <summary>
    /// Content processor that replaces variables tags with the variables values. Fails with an
    /// exception on non-well-formed variable tags rather than try and find a sensible meaning.
    /// </summary>
    internal sealed class VarContentProcessor : IContentProcessor
    {
        private enum State { Normal, Var }

        private readonly IVariableService varSvc;

        /// <summary>Creates a new string processor.</summary>
        /// <param name="varSvc">The variable service.</param>
        public VarContentProcessor(IVariableService varSvc)
        {
            this.varSvc = varSvc;
        }


        /// <summary>Processes the specified input.</summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public string Process(string input)
        {
            // JsonConvert.ToString returns a JSON string literal in double quotes, and this cuts
            // off its first and last character, those quotes. So He said "hi" is written as He
            // said \"hi\".
            static string RemoveStringQuotes(string ins) => ins.Substring(1, ins.Length - 2);

            var output = new StringBuilder(input.Length * 2);
            var varNameBuilder = new StringBuilder(64);
            var state = State.Normal;
            int line = 1;
            int col = 1;

            // Values are read once here, so a getter such as the current time gives one value for
            // the whole text, even when its tag repeats.
            var variableSnap = varSvc.GetSnapshot();

            string Err(string msg) => $"Line {line} Column {col}: {msg}";

            void OutputVar()
            {
                if (string.IsNullOrWhiteSpace(varNameBuilder.ToString()))
                {
                    ThrowParseErr(CoreResources.EmptyVarName);
                }

                // A known name with a null value becomes an empty string. An unknown name is
                // written back as its own tag, so "$(nope)" stays "$(nope)". The lookup ignores
                // case.
                var replacement = variableSnap.Vars.TryGetValue(new CIName(varNameBuilder.ToString()), out var value)
                    ? value?.ToString() ?? string.Empty
                    : $"$({varNameBuilder.ToString()})";

                // Replaced values are JSON escaped to prevent injection.
                output.Append(RemoveStringQuotes(JsonConvert.ToString(replacement)));
                varNameBuilder.Clear();
            }

            void ThrowParseErr(string message) => throw new InvalidOperationException($"Line {line} column {col}: {message}");



            // On a newline col is set to 0, so the loop increment puts the next character at
            // column 1.
            for (int i = 0; i < input.Length; i++, col++)
            {
                if (input[i] == '\n')
                {
                    ++line;
                    col = 0;
                }

                var c = input[i];
                var la = i < input.Length - 1 ? input[i + 1] : '\0'; // Zero represents "EOF/EOS/NUL" in LL context

                switch (state)
                {
                    case State.Normal:
                        ProcessNormal();
                        break;
                    case State.Var:
                        ProcessVar();
                        break;
                }

                // Declared inside the loop so it sees the current c and la. Its ++i moves the loop
                // index past the '(', so only the name reaches ProcessVar: "a$(x)b" with x = 5
                // gives "a5b".
                void ProcessNormal()
                {
                    if (c == '$' && la == '(')
                    {
                        ++i; // Eat $(
                        state = State.Var;
                    }
                    else
                    {
                        output.Append(c);
                    }
                }

                // A ')' ends the tag even when nothing was collected, which makes OutputVar throw
                // for "$()". A newline inside a tag throws with the current position.
                void ProcessVar()
                {
                    if (c == ')')
                    {
                        state = State.Normal;
                        OutputVar();
                    }
                    else
                    {
                        if (c == '\n')
                        {
                            throw new InvalidOperationException(Err("Found newline in variable tag"));
                        }

                        varNameBuilder.Append(c);
                    }
                }
            }

            // Input that ends inside an open tag, such as "ab$(x", gets the unfinished tag
            // appended back as read, without escaping.
            if (state == State.Var)
            {
                output.Append($"$({varNameBuilder.ToString()}");
            }

            return output.ToString();
        }

    }

}
