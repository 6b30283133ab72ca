/*
 * Wraps each named action in a NamedCommand; ToList builds them all at once, so the result is a
 * fixed list rather than one rebuilt on each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Libs;

namespace Ranorex.Controls.Remote
{
    internal static class NamedCommandExtensions
    {
        public static IEnumerable<NamedCommand> AsNamedCommands(this IEnumerable<INamedAction> actions)
        {
            return actions.Select(a => new NamedCommand(a)).ToList();
        }
    }
}
