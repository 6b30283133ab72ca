using System.Collections.Concurrent;
using Antlr.Runtime;

namespace Ranorex.Core.Path
{
    /// <summary>
    /// A decision of the generated RxPath lexer/parser whose transition tables are empty in the sources:
    /// each alternative is tried by running the rule holding the decision, and the one consuming the most
    /// input is predicted (the first of equally long ones, as the generator resolves ambiguities).
    /// </summary>
    internal abstract class SpeculativeDfa : DFA
    {
        // Lexer alternatives known to fail on a first character (the lexer rules decide on it alone).
        private static readonly ConcurrentDictionary<(System.Type, int, int), bool> FailsOnFirstChar = new ConcurrentDictionary<(System.Type, int, int), bool>();

        private int forcedAlt;

        protected abstract int Alternatives { get; }

        protected abstract RecognizerSharedState State { get; }

        /// <summary>Runs the rule holding the decision; its call of <see cref="Predict"/> returns the alternative under trial.</summary>
        protected abstract void RunRule();

        public override int Predict(IIntStream input)
        {
            if (forcedAlt != 0)
            {
                var alt = forcedAlt;
                forcedAlt = 0;
                return alt;
            }

            var state = State;
            var type = state.type;
            var channel = state.channel;
            var token = state.token;
            var text = state.text;
            var fsp = state._fsp;
            var start = input.Index;
            var firstChar = recognizer is Lexer ? input.LA(1) : -2;
            var best = 0;
            var bestLength = -1;
            var furthest = start;
            for (var alt = 1; alt <= Alternatives; alt++)
            {
                if (FailsOnFirstChar.ContainsKey((GetType(), alt, firstChar)))
                    continue;
                var marker = input.Mark();
                try
                {
                    forcedAlt = alt;
                    RunRule();
                    if (input.Index - start > bestLength)
                    {
                        best = alt;
                        bestLength = input.Index - start;
                    }
                }
                catch (RecognitionException e)
                {
                    if (firstChar != -2 && e.Index == start)
                        FailsOnFirstChar[(GetType(), alt, firstChar)] = true;
                    if (input.Index > furthest)
                        furthest = input.Index;
                }
                finally
                {
                    forcedAlt = 0;
                    input.Rewind(marker);
                    state.type = type;
                    state.channel = channel;
                    state.token = token;
                    state.text = text;
                    state._fsp = fsp;
                }
            }

            if (best == 0)
            {
                // an enclosing trial sees how far this decision looked
                input.Seek(furthest);
                var nvae = new NoViableAltException(Description, decisionNumber, 0, input);
                Error(nvae);
                throw nvae;
            }
            return best;
        }
    }
}
