/*
 * Returns true only to the caller whose compare-and-swap moves the shared last-seen generation to
 * currentGeneration. Callers that find it already equal get false.
 */
using System.Threading;

namespace Ranorex.Controls
{
    internal static class PluginConnectionCacheGate
    {
        public static bool ShouldFlush(long currentGeneration, ref long lastSeenGeneration)
        {
            long seen = Interlocked.Read(ref lastSeenGeneration);
            while (seen != currentGeneration)
            {
                long before = Interlocked.CompareExchange(ref lastSeenGeneration, currentGeneration, seen);
                if (before == seen)
                    return true;
                seen = before;
            }
            return false;
        }
    }
}
