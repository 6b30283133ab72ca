/*
 * Splits a progress interval into consecutive sub-intervals, one per list item or per index up to
 * n. Each sub-interval starts where the previous one ended and ends at percentage 100·(i+1)/count,
 * so the last one ends at 100.
 */
using System.Collections.Generic;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util.Math;

namespace Ranorex.Dex.Components.TestExecution.Internal
{
    internal sealed class Util
    {
        internal static Dictionary<T, Interval<MsgProgress>> CreateUniformSubIntervals<T>(
                IList<T>              list,
                Interval<MsgProgress> root,
                MsgProgress           begin)
        {
            var result = new Dictionary<T, Interval<MsgProgress>>();

            var count = list.Count;
            for (var i = 0; i < count; i++)
            {
                // Integer division truncates. For 3 items the ends are 33, 66 and 100, so the
                // slices are 33, 33 and 34 points wide.
                var subInterval = root.SubInterval(
                    begin,
                    new MsgProgress(
                        "",
                        new Percentage(100 * (i + 1) / count)));

                begin = subInterval.End;
                // Duplicate items share a key, so the later sub-interval replaces the earlier one.
                // An empty list gives an empty dictionary.
                result[list[i]] = subInterval;
            }

            return result;
        }

        internal static Interval<MsgProgress>[] CreateUniformSubIntervals(
                                            int n,
                                            Interval<MsgProgress> root,
                                            MsgProgress begin)
        {
            var result = new Interval<MsgProgress>[n];

            for (var i = 0; i < n; i++)
            {
                var subInterval = root.SubInterval(
                    begin,
                    new MsgProgress(
                        "",
                        new Percentage(100 * (i + 1) / n)));

                begin = subInterval.End;
                result[i] = subInterval;
            }

            return result;
        }
    }
}
