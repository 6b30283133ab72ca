using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ranorex.Libs.PerformanceLogger {
    /// <summary>
    ///   Provides methods for walking and summarizing an <see cref = "ICollector{TValue}" /> hierarchy.
    /// </summary>
    internal static class CollectorHierarchyWalker {
        /// <summary>
        ///   Walks the entire hierarchy of a <see cref = "ICollector{TValue}" /> instance.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <param name = "hierarchies">The <see cref = "ICollector{TValue}" /> instances used to refer to the collector hierarchies.</param>
        /// <returns>An <see cref = "IEnumerable{T}" /> of (<see cref = "ICollector{TValue}.Level" />, <see cref = "ICollector{TValue}" />)
        ///   tuples, expressed as <see cref = "KeyValuePair{TKey,TValue}" />, that represent all collectors in the hierarchy, from
        ///   the root to all children, to all levels.</returns>
        public static IEnumerable<KeyValuePair<int, ICollector<TValue>>> WalkHierarchies<TValue>(IEnumerable<ICollectorHierarchy<TValue>> hierarchies) {
            if (hierarchies == null) {
                throw new ArgumentNullException("hierarchy");
            }

            return WalkHierarchiesIterator(hierarchies);
        }

        /// <summary>
        ///   Recursively traverses a collector hierarchy and summarizes the data in a collection of <see cref = "ICollector{TValue}" />
        ///   instances.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <typeparam name = "TKey">The type of the traversal key.</typeparam>
        /// <param name = "hierarchies">
        ///   The <see cref = "ICollector{TValue}" /> instances used to refer to collector hierarchies.
        /// </param>
        /// <param name = "getKey">A delegate that returns the traversal key for a given <see cref = "ICollector{TValue}" />.</param>
        /// <returns>A <see cref = "IEnumerable{T}" /> of <see cref = "Group{TKey,TValue}" /> values.</returns>
        public static IEnumerable<Group<TKey, TValue>> SummarizeHierarchies<TValue, TKey>(IEnumerable<ICollectorHierarchy<TValue>> hierarchies, Func<ICollector<TValue>, TKey> getKey) where TValue: ICanAddTo<TValue> {
            if (hierarchies == null) {
                throw new ArgumentNullException("hierarchy");
            }

            var groups = GroupBy(hierarchies, getKey);
            var results = new List<Group<TKey, TValue>>();

            foreach (var kv in groups) {
                var value = kv.Value[0].Level == 0 ? SummarizeData(kv.Value.Select(SummarizeRoot)) : SummarizeCollectors(kv.Value);
                results.Add(new Group<TKey, TValue>(kv.Key, value, null));
            }

            return results;
        }

        /// <summary>
        ///   Recursively traverses a collector hierarchy and summarizes the data in a collection of <see cref = "ICollector{TValue}" />
        ///   instances, together with their labeled data and children.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <param name = "hierarchies">
        ///   The <see cref = "ICollector{TValue}" /> instances used to refer to collector hierarchies.
        /// </param>
        /// <param name = "getKey">A delegate that returns the traversal key for a given <see cref = "ICollector{TValue}" />.</param>
        /// <returns>A <see cref = "IEnumerable{T}" /> of <see cref = "Group{TKey,TValue}" /> values.</returns>
        public static IEnumerable<Group<string, TValue>> SummarizeSelfAndChildren<TValue>(IEnumerable<ICollectorHierarchy<TValue>> hierarchies, Func<ICollector<TValue>, string> getKey) where TValue: ICanAddTo<TValue> {
            if (hierarchies == null) {
                throw new ArgumentNullException("hierarchy");
            }

            var groups = GroupBy(hierarchies, getKey);
            var results = new List<Group<string, TValue>>();

            foreach (var kv in groups) {
                var labeledData = kv.Value.SelectMany(x => x.LabeledData);
                var labelTotals = labeledData.Any()
                                      ? labeledData.Aggregate(new Dictionary<object, TValue>(), (state, item) => {
                                            state[item.Key] = state.ContainsKey(item.Key) ? item.Value.AddTo(state[item.Key]) : item.Value;
                                            return state;
                                        })
                                      : new Dictionary<object, TValue>();
                var labelGroups = labelTotals.Select(x => new Group<string, TValue>("label <" + x.Key + ">", x.Value, null));
                var bucketGroups = kv.Value.SelectMany(x => x.Children)
                                     .GroupBy(getKey)
                                     .Select(x => new Group<string, TValue>(x.Key, SummarizeCollectors(x), null));
                var children = labelGroups.Concat(bucketGroups)
                                     .ToList();
                var value = kv.Value[0].Level == 0 ? SummarizeData(kv.Value.Select(SummarizeRoot)) : SummarizeCollectors(kv.Value);
                results.Add(new Group<string, TValue>(kv.Key, value, children));
            }

            return results;
        }

        /// <summary>
        ///   Summarizes the <see cref = "ICollector{TValue}.Children" /> of a <see cref = "ICollector{TValue}" />.
        /// </summary>
        /// <param name = "collector">An <see cref = "ICollector{TValue}" />.</param>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <returns>The sum of the <see cref = "ICollector{TValue}.Children" /> data.</returns>
        public static TValue SummarizeRoot<TValue>(ICollector<TValue> collector) where TValue: ICanAddTo<TValue> {
            return SummarizeCollectors(collector.Children);
        }

        /// <summary>
        ///   Generates a data summary value for a collection of <see cref = "ICollector{TValue}" /> instances.
        /// </summary>
        /// <param name = "collectors">An <see cref = "ICollector{TValue}" /> instance.</param>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <returns>The sum of <see cref = "ICollector{TValue}.Data" />.</returns>
        public static TValue SummarizeCollectors<TValue>(IEnumerable<ICollector<TValue>> collectors) where TValue: ICanAddTo<TValue> {
            if (collectors == null) {
                throw new ArgumentNullException("collectors");
            }

            return SummarizeData(collectors.Select(x => x.Data));
        }

        /// <summary>
        ///   Generates a data summary value for a <see cref = "ICollector{TValue}" />'s
        ///   <see cref = "ICollector{TValue}.LabeledData" /> element.
        /// </summary>
        /// <param name = "collector">An <see cref = "ICollector{TValue}" /> instance.</param>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <returns>The sum of <see cref = "KeyValuePair{TKey,TValue}.Value" />.</returns>
        public static TValue SummarizeLabeledData<TValue>(ICollector<TValue> collector) where TValue: ICanAddTo<TValue> {
            if (collector == null) {
                throw new ArgumentNullException("collector");
            }

            return SummarizeData(collector.LabeledData.Select(x => x.Value));
        }

        /// <summary>
        ///   Groups collectors by the value returned by a delegate.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" />.</typeparam>
        /// <typeparam name = "TKey">The type of the grouping key.</typeparam>
        /// <param name = "hierarchies">
        ///   The <see cref = "ICollector{TValue}" /> instances used to refer to the collector hierarchies.
        /// </param>
        /// <param name = "getKey">An <see cref = "ICollector{TValue}" /> instance.</param>
        /// <returns>
        ///   A <see cref = "Dictionary{TKey,TValue}" /> of (<paramref name = "getKey" /> return value,
        ///   <see cref = "ICollector{TValue}" />) tuples, expressed as
        ///   <see cref = "KeyValuePair{TKey,TValue}" />, that represents the collector hierarchies grouped by
        ///   their <paramref name = "getKey" /> return value.
        /// </returns>
        /// <remarks>
        ///   <para>
        ///     <paramref name = "getKey" /> is called on each <see cref = "ICollector{TValue}.Level" /> of each
        ///     <see cref = "ICollector{TValue}" /> object in <paramref name = "hierarchies" />.
        ///   </para>
        /// </remarks>
        internal static Dictionary<TKey, List<ICollector<TValue>>> GroupBy<TValue, TKey>(IEnumerable<ICollectorHierarchy<TValue>> hierarchies, Func<ICollector<TValue>, TKey> getKey) {
            if (getKey == null) {
                throw new ArgumentNullException("getKey");
            }

            var groups = new Dictionary<TKey, List<ICollector<TValue>>>();

            foreach (var hierarchy in hierarchies) {
                foreach (var tuple in WalkHierarchy(hierarchy)) {
                    var collector = tuple.Value;
                    List<ICollector<TValue>> collectorList;
                    var key = getKey(collector);

                    if (!groups.TryGetValue(key, out collectorList)) {
                        collectorList = new List<ICollector<TValue>>();
                        groups[key]   = collectorList;
                    }

                    collectorList.Add(collector);
                }
            }

            return groups;
        }

        /// <summary>
        ///   Groups collectors by the value returned by a delegate.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" />.</typeparam>
        /// <typeparam name = "TKey">The type of the grouping key.</typeparam>
        /// <param name = "collectors">The <see cref = "ICollector{TValue}" /> instances to group.</param>
        /// <param name = "getKey">An <see cref = "ICollector{TValue}" /> instance.</param>
        /// <returns>
        ///   A <see cref = "Dictionary{TKey,TValue}" /> of (<paramref name = "getKey" /> return value,
        ///   <see cref = "ICollector{TValue}" />) tuples, expressed as
        ///   <see cref = "KeyValuePair{TKey,TValue}" />, that represents the collector grouped by
        ///   their <paramref name = "getKey" /> return value.
        /// </returns>
        internal static Dictionary<TKey, List<ICollector<TValue>>> GroupBy<TValue, TKey>(IEnumerable<ICollector<TValue>> collectors, Func<ICollector<TValue>, TKey> getKey) {
            if (getKey == null) {
                throw new ArgumentNullException("getKey");
            }

            var groups = new Dictionary<TKey, List<ICollector<TValue>>>();

            foreach (var collector in collectors) {
                List<ICollector<TValue>> collectorList;
                var key = getKey(collector);

                if (!groups.TryGetValue(key, out collectorList)) {
                    collectorList = new List<ICollector<TValue>>();
                    groups[key]   = collectorList;
                }

                collectorList.Add(collector);
            }

            return groups;
        }

        /// <summary>
        ///   Produces a single, cummulative value from a collection of values.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" />.</typeparam>
        /// <param name = "values">An <see cref = "IEnumerable{T}" /> of data.</param>
        /// <returns>
        ///   A cumulative data value.
        /// </returns>
        internal static TValue SummarizeData<TValue>(IEnumerable<TValue> values) where TValue: ICanAddTo<TValue> {
            if (!values.Any()) {
                return default;
            }

            return values.Aggregate((state, item) => item.AddTo(state));
        }

        private static IEnumerable<KeyValuePair<int, ICollector<TValue>>> WalkHierarchiesIterator<TValue>(IEnumerable<ICollectorHierarchy<TValue>> hierarchies) {
            foreach (var hierarchy in hierarchies) {
                foreach (var walkedCollector in WalkHierarchy(hierarchy)) {
                    yield return walkedCollector;
                }
            }
        }

        private static IEnumerable<KeyValuePair<int, ICollector<TValue>>> WalkHierarchy<TValue>(ICollectorHierarchy<TValue> hierarchy) {
            if (hierarchy == null) {
                throw new ArgumentNullException("hierarchy");
            }

            return WalkCollectorsIterator(0, hierarchy.Root);
        }

        private static IEnumerable<KeyValuePair<int, ICollector<TValue>>> WalkCollectorsIterator<TValue>(int level, ICollector<TValue> collector) {
            if (collector == null) {
                throw new ArgumentNullException("collector");
            }

            yield return new KeyValuePair<int, ICollector<TValue>>(level, collector);

            foreach (var child in collector.Children) {
                foreach (var walkedCollector in WalkCollectorsIterator(level + 1, child)) {
                    yield return walkedCollector;
                }
            }
        }
    }

    /// <summary>
    ///   Provides methods for serializing <see cref = "ICollector{TValue}" /> objects.
    /// </summary>
    internal static class CollectorHierarchyWriter {
        /// <summary>
        ///   Writes a summary of a collector hierarchy to a specified <see cref = "TextWriter" />.
        /// </summary>
        /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
        /// <typeparam name = "TUpdate">The type of the data associated with an update to a data value of type <c>TValue</c>.</typeparam>
        /// <param name = "hierarchies">The <see cref = "ICollector{TValue}" /> instance used to refer to the collector hierarchy.</param>
        /// <param name = "metadata">The metadata of the collector hierarchies.</param>
        /// <param name = "hierarchyFormatter">Writes collector hierarchy structures contained in <paramref name = "hierarchies" />.</param>
        /// <param name = "dataFormatter">Writes instances of <typeparamref name = "TValue" />.</param>
        /// <param name = "updateFormatter">Writes instances of <typeparamref name = "TUpdate" />.</param>
        /// <param name = "writer">The destination for a serialized value of <paramref name = "hierarchies" />.</param>
        public static void WriteReport<TValue, TUpdate>(IEnumerable<ICollectorHierarchy<TValue>> hierarchies, IEnumerable<KeyValuePair<string, string>> metadata, ICollectorHierarchyFormatter<TValue, TUpdate> hierarchyFormatter, ICollectorDataInspector<TValue> dataFormatter, ICollectorDataInspector<TUpdate> updateFormatter, TextWriter writer) where TValue: ICanAddTo<TValue> where TUpdate: ICanAddTo<TValue> {
            if (hierarchies == null) {
                throw new ArgumentNullException("hierarchies");
            }

            if (metadata == null) {
                throw new ArgumentNullException("metadata");
            }

            if (hierarchyFormatter == null) {
                throw new ArgumentNullException("hierarchyFormatter");
            }

            if (dataFormatter == null) {
                throw new ArgumentNullException("dataFormatter");
            }

            if (writer == null) {
                throw new ArgumentNullException("writer");
            }

            hierarchyFormatter.WriteMetadata(hierarchies, metadata, writer);
            hierarchyFormatter.WriteSectionSeparator(writer);

            Group<string, TValue>[] groups;

            // Summary
            groups = CollectorHierarchyWalker.SummarizeHierarchies(hierarchies, x => x.Name).ToArray();
            Array.Sort(groups, CompareByKey);
            hierarchyFormatter.WriteSummary("By Name", groups, dataFormatter, writer);
            hierarchyFormatter.WriteSectionSeparator(writer);
            // Summary
            groups = CollectorHierarchyWalker.SummarizeHierarchies(hierarchies, x => x.Name + (x.Bucket == null ? string.Empty : " " + x.Bucket)).ToArray();
            Array.Sort(groups, CompareByKey);
            hierarchyFormatter.WriteSummary("By Name and Bucket", groups, dataFormatter, writer);
            hierarchyFormatter.WriteSectionSeparator(writer);
            // Summary With Children
            groups = CollectorHierarchyWalker.SummarizeSelfAndChildren(hierarchies, x => x.Name + (x.Bucket == null ? string.Empty : " " + x.Bucket)).ToArray();
            Array.Sort(groups, CompareByKey);
            hierarchyFormatter.WriteSummary("By Name and Bucket with Children", groups, dataFormatter, writer);
            hierarchyFormatter.WriteSectionSeparator(writer);

            // Details
            var all = CollectorHierarchyWalker.WalkHierarchies(hierarchies);
            hierarchyFormatter.WriteDetails(all, dataFormatter, writer);

            // Update Streams
            foreach (var collector in hierarchies) {
                if (collector.Configuration.StoreUpdates) {
                    hierarchyFormatter.WriteSectionSeparator(writer);
                    hierarchyFormatter.WriteUpdateStream(collector.GetUpdates(), updateFormatter, writer);
                }
            }
        }

        internal static int CompareByKey<TLeft, TRight>(Group<string, TLeft> l, Group<string, TRight> r) {
            return StringComparer.InvariantCulture.Compare(l.Key, r.Key);
        }
    }

    /// <summary>
    ///   Represents the data supplied when a <see cref = "ICollector{TValue}" /> is added or removed.
    /// </summary>
    /// <typeparam name = "TValue">The type of the data associated with a <see cref = "ICollector{TValue}" /> instance.</typeparam>
    public class CollectorEventArgs<TValue>: EventArgs {
        internal CollectorEventArgs(ICollectorHierarchy<TValue> hierarchy) {
            Hierarchy = hierarchy;
        }

        /// <summary>
        ///   Gets the <see cref = "ICollectorHierarchy{TValue}" /> of the added/removed <see cref = "ICollector{TValue}" />.
        /// </summary>
        /// <value>
        ///   The <see cref = "ICollectorHierarchy{TValue}" /> value passed to the constructor.
        /// </value>
        public ICollectorHierarchy<TValue> Hierarchy {
            get;
            private set;
        }
    }

    /// <summary>
    ///   Annotates a remeasured value.
    /// </summary>
    public struct UpdateEntry {
        public readonly object          Value;     // Remeasured value
        public readonly object          Label;     // Label passed to Remeasure
        public readonly ICollectorLabel Collector; // Collector used for remeasurement

        public UpdateEntry(object value, object label, ICollectorLabel collector) {
            Value     = value;
            Label     = label;
            Collector = collector;
        }

        public static UpdateEntry From(object value, object label, ICollectorLabel collector) {
            return new UpdateEntry(value, label, collector);
        }
    }

    /// <summary>
    ///   Values included in <see cref = "PerformanceData" /> updates.
    /// </summary>
    public struct PerformanceDataUpdate: ICanAddTo<PerformanceData> {
        public readonly double ElapsedSeconds; // Total Elapsed Seconds
        public readonly long   StartTime;      // Start Time
        public readonly long   EndTime;        // End Time

        /// <summary>
        ///   Initializes a new <see cref = "PerformanceDataUpdate" /> instance.
        /// </summary>
        /// <param name = "elapsedSeconds">The elapsed seconds whose magnitude is >= 0.0.</param>
        /// <param name = "startTime">The value of the high-resolution performance counter when the measurement started.</param>
        /// <param name = "endTime">The value of the high-resolution performance counter when the measurement ended.</param>
        public PerformanceDataUpdate(double elapsedSeconds, long startTime, long endTime) {
            if (elapsedSeconds < 0.0) {
                throw new ArgumentOutOfRangeException("elapsedSeconds", elapsedSeconds, "elapsedSeconds must be >= 0.0");
            }

            ElapsedSeconds = elapsedSeconds;
            StartTime      = startTime;
            EndTime        = endTime;
        }

        /// <summary>
        ///   Returns a <see cref = "String" /> that represents the current <see cref = "PerformanceDataUpdate" /> object.
        /// </summary>
        /// <returns>A <see cref = "String" /> that represents the current <see cref = "PerformanceDataUpdate" /> object.</returns>
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "elapsed: {0,6:f4} ms, from {1} to {2}", ElapsedSeconds, StartTime, EndTime);
        }

        PerformanceData ICanAddTo<PerformanceData>.AddTo(PerformanceData value) {
            return new PerformanceData(value.CallCount + 1, value.AccumulatedSeconds + ElapsedSeconds, Num.Min(value.MinElapsedSeconds, ElapsedSeconds), Num.Max(value.MaxElapsedSeconds, ElapsedSeconds), Num.Min(value.StartTime, StartTime), Num.Max(value.EndTime, EndTime));
        }
    }

    internal static class Num {
        public static long? Max(long? left, long? right) {
            if (!left.HasValue && !right.HasValue) {
                return null;
            }

            if (!left.HasValue) {
                return right;
            }

            if (!right.HasValue) {
                return left;
            }

            return Math.Max(left.Value, right.Value);
        }

        public static long? Min(long? left, long? right) {
            if (!left.HasValue && !right.HasValue) {
                return null;
            }

            if (!left.HasValue) {
                return right;
            }

            if (!right.HasValue) {
                return left;
            }

            return Math.Min(left.Value, right.Value);
        }

        public static double? Max(double? left, double? right) {
            if (!left.HasValue && !right.HasValue) {
                return null;
            }

            if (!left.HasValue) {
                return right;
            }

            if (!right.HasValue) {
                return left;
            }

            return Math.Max(left.Value, right.Value);
        }

        public static double? Min(double? left, double? right) {
            if (!left.HasValue && !right.HasValue) {
                return null;
            }

            if (!left.HasValue) {
                return right;
            }

            if (!right.HasValue) {
                return left;
            }

            return Math.Min(left.Value, right.Value);
        }
    }

    /// <summary>
    ///   Accumulated performance measurement values.
    /// </summary>
    public struct PerformanceData: ICanAddTo<PerformanceData>, ICanSubtractFrom<PerformanceData> {
        /// <summary>
        ///   The number of measurements.
        /// </summary>
        public readonly long CallCount;

        /// <summary>
        ///   The total measurement time.
        /// </summary>
        public readonly double AccumulatedSeconds;

        /// <summary>
        ///   The minimum measurement.
        /// </summary>
        public readonly double? MinElapsedSeconds;

        /// <summary>
        ///   The maximum measurement.
        /// </summary>
        public readonly double? MaxElapsedSeconds;

        /// <summary>
        ///   The minimum high-resolution timer value.
        /// </summary>
        public readonly long? StartTime;

        /// <summary>
        ///   The maximum high-resolution timer value.
        /// </summary>
        public readonly long? EndTime;

        internal PerformanceData(long callCount, double accumulatedSeconds, double? minElapsed, double? maxElapsed, long? startTime, long? endTime) {
            CallCount          = callCount;
            AccumulatedSeconds = accumulatedSeconds;
            MinElapsedSeconds  = minElapsed;
            MaxElapsedSeconds  = maxElapsed;
            StartTime          = startTime;
            EndTime            = endTime;
        }

        PerformanceData ICanAddTo<PerformanceData>.AddTo(PerformanceData value) {
            return new PerformanceData(CallCount + value.CallCount, AccumulatedSeconds + value.AccumulatedSeconds, Num.Min(MinElapsedSeconds, value.MinElapsedSeconds), Num.Max(MaxElapsedSeconds, value.MaxElapsedSeconds), Num.Min(StartTime, value.StartTime), Num.Max(EndTime, value.EndTime));
        }

        PerformanceData ICanSubtractFrom<PerformanceData>.SubtractFrom(PerformanceData item) {
            return new PerformanceData(item.CallCount - CallCount, item.AccumulatedSeconds - AccumulatedSeconds, null, null, null, null);
        }
    }

    /// <summary>
    ///   Provides information about individual fields that comprise a <see cref = "PerformanceData" /> object.
    /// </summary>
    internal sealed class PerformanceDataInspector: ICollectorDataInspector<PerformanceData> {
        /// <summary>
        ///   The name and dimension of each field, in the order of <see cref = "GetFieldValues" />.
        /// </summary>
        private static readonly string[] FieldNames      = new string[7] { "Call Count", "Aggregate Time", "Time/Call", "Min(Time/Call)", "Max(Time/Call)", "Start Time", "End Time" };
        private static readonly string[] FieldDimensions = new string[7] { "#", "s", "s", "s", "s", "ticks", "ticks" };

        /// <summary>
        ///   Returns an array of field names. Each entry corresponds to an entry in the value returned by
        ///   <see cref = "GetFieldValues" />;
        /// </summary>
        /// <returns>A <c>string[]</c> of names, one per field.</returns>
        public string[] GetFieldNames() {
            return FieldNames;
        }

        /// <summary>
        /// Returns an array of field dimensions. Each entry corresponds to an entry in the value returned by
        /// <see cref="GetFieldValues"/>;
        /// </summary>
        /// <returns>A <c>string[]</c> of dimensions, one per field.</returns>
        public string[] GetFieldDimensions() {
            return FieldDimensions;
        }

        /// <summary>
        ///   Converts a <see cref = "PerformanceData" /> value to an array of <see cref = "Object" /> values.
        /// </summary>
        /// <param name = "value">A value from a <see cref = "ICollector{TValue}" />.</param>
        /// <returns>An <see cref = "Object" /> array with one entry per field.</returns>
        public object[] GetFieldValues(PerformanceData value) {
            var average = value.AccumulatedSeconds;    // Cache to prevent recomputation

            return new object[] {
                value.CallCount > 0 ? (object)value.CallCount : null,
                average,
                value.CallCount > 0 ? (object)(average / value.CallCount) : null,
                value.MinElapsedSeconds,
                value.MaxElapsedSeconds,
                value.StartTime,
                value.EndTime
            };
        }
    }

    /// <summary>
    ///   Provides information about individual fields that comprise a <see cref = "PerformanceDataUpdate" /> object.
    /// </summary>
    internal sealed class PerformanceDataUpdateInspector: ICollectorDataInspector<PerformanceDataUpdate> {
        /// <summary>
        ///   The name and dimension of each field, in the order of <see cref = "GetFieldValues" />.
        /// </summary>
        private static readonly string[] FieldNames      = new string[3] { "Elapsed Seconds", "Start Time", "End Time" };
        private static readonly string[] FieldDimensions = new string[3] { "s", "QPC ticks", "QPC ticks" };

        /// <summary>
        ///   Returns the name of each field in a fixed order.
        /// </summary>
        /// <returns>A <c>string[]</c> of names, one per field.</returns>
        public string[] GetFieldNames() {
            return FieldNames;
        }

        /// <summary>
        ///   Returns the dimension of each field in a fixed order.
        /// </summary>
        /// <returns>A <c>string[]</c> of dimensions, one per field.</returns>
        public string[] GetFieldDimensions() {
            return FieldDimensions;
        }

        /// <summary>
        ///   Converts a <see cref = "PerformanceDataUpdate" /> value to an array of <see cref = "Object" />s.
        /// </summary>
        /// <param name = "value">A value from a <see cref = "ICollector{TValue}" />.</param>
        /// <returns>An <see cref = "Object" /> array with one entry per field.</returns>
        public object[] GetFieldValues(PerformanceDataUpdate value) {
            return new object[] { value.ElapsedSeconds, value.StartTime, value.EndTime };
        }
    }
}
