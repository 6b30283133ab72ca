/*
 * Adds all current option values from AsDictionary to the given LongHash as one array and returns
 * the resulting hash.
 */
using System.Linq;
using Ranorex.Libs;

namespace Ranorex.Core.Remoting
{
    internal static class IExtendedOptionsExtensions
    {
        internal static LongHash AppendChangeStateHash(this IExtendedOptions options, LongHash hash)
        {
            object values = options.AsDictionary().Values.ToArray();
            return hash.Add(values);
        }
    }
}
