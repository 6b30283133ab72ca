using System.Collections.Concurrent;
using System.Threading;

namespace Ranorex.Core.Ipc
{
  /// <summary>
  /// Per-process "a new consumer has just connected" generation counter.
  /// </summary>
  public static class PluginConnectionSignal {
    private static readonly ConcurrentDictionary<int, GenerationBox> generations = new ConcurrentDictionary<int, GenerationBox>();

    public static long GetGeneration(int processId) {
      GenerationBox box;
      if (!generations.TryGetValue(processId, out box))
        return 0;
      return Interlocked.Read(ref box.Value);
    }

    public static void NotifyConnected(int processId) {
      // Don't use AddOrUpdate's updateValueFactory: AddOrUpdate may invoke it multiple
      // times under contention, which would Interlocked.Increment more than once and
      // miss a generation. GetOrAdd creates a single box; Interlocked.Increment is the
      // sole bump.
      var box = generations.GetOrAdd(processId, _ => new GenerationBox());
      Interlocked.Increment(ref box.Value);
    }

    private sealed class GenerationBox {
      internal long Value;
    }
  }
}
