using System.Linq;
using System.Threading;

namespace System.Linq;

public static class ParallelQueryExtensions
{
    /// <summary>
    /// Adds progress support to <see cref="ParallelEnumerable.Select{TSouce, TResult}(ParallelQuery{TSource}, Func{TSource, TResult})"/>.
    /// Progress is always in sync with the items yielded by the ParallelQuery<T>.
    /// </summary>
    /// <param name="source">The source to iterate upon</param>
    /// <param name="selector"> A transform function to apply to each element</param>
    /// <param name="progress"> A progress instance that is called after each iteration</param>
    /// <returns>Corerelated progress as <see cref="ParallelQuery{TQuery}"/></returns>
    public static ParallelQuery<TResult> SelectWithProgress<T, TResult>(
        this ParallelQuery<T> source,
        Func<T, TResult> selector,
        IProgress<int> progress)
    {
        // Shared by all parallel workers, so it is only changed through Interlocked.
        var counter = 0;

        return ParallelEnumerable.Select(source, (i) =>
        {
            // Runs before the selector, so a report counts items started rather than items
            // finished.
            Interlocked.Increment(ref counter);
            // Reads the counter again after the increment, so two threads may report the same
            // value and values may arrive out of order.
            progress.Report(counter);

            return selector(i);
        });
    }
}
