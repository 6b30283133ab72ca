/*
 * Declares the contracts for a hierarchical performance collector. A hierarchy holds a root and a
 * current collector, hands out disposable child scopes, and returns a stream of updates. Each
 * collector carries a name, bucket and level, its children, an aggregate value and values per
 * label, and it takes updates that can add themselves to that value. Formatters write metadata,
 * summaries, details and the update stream to a TextWriter, reading fields through a data
 * inspector. Flag enums choose when reports and traces fire and which report formats are produced.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ranorex.Libs.PerformanceLogger
{
    /// <summary>
    /// AddTo folds an update into a value of type T and returns the result; scopes and collectors
    /// require their update type to implement this for their value type.
    /// </summary>
    public interface ICanAddTo<T>
    {
        T AddTo(T value);
    }

    internal interface ICanSubtractFrom<T>
    {
        T SubtractFrom(T item);
    }

    public interface ICollectorConfiguration
    {
        int? Verbosity { get; }
        bool StoreUpdates { get; }
    }

    public interface ICollectorScope<TValue, TUpdate> : IDisposable
        where TUpdate : ICanAddTo<TValue>
    {
        int Verbosity { get; }
        ICollector<TValue> Collector { get; }
        object Label { get; set; }
        TUpdate Update { get; set; }
    }

    public interface ICollector<TValue> : ICollectorLabel
    {
        int RecursionLevel { get; }
        IEnumerable<ICollector<TValue>> Children { get; }
        TValue Data { get; }
        IEnumerable<KeyValuePair<object, TValue>> LabeledData { get; }
        void UpdateData<TUpdate>(TUpdate data, object label) where TUpdate : ICanAddTo<TValue>;
    }

    /// <summary>
    /// Contravariant in T, so an inspector written for a base type can be used wherever an
    /// inspector for a derived type is expected.
    /// </summary>
    internal interface ICollectorDataInspector<in T>
    {
        string[] GetFieldNames();
        string[] GetFieldDimensions();
        object[] GetFieldValues(T value);
    }

    internal interface ICollectorHierarchyFormatter<TValue, TUpdate>
        where TUpdate : ICanAddTo<TValue>
    {
        void WriteSectionSeparator(TextWriter writer);
        void WriteMetadata(IEnumerable<ICollectorHierarchy<TValue>> hierarchies, IEnumerable<KeyValuePair<string, string>> metadata, TextWriter writer);
        void WriteSummary(string title, IEnumerable<Group<string, TValue>> summarizedData, ICollectorDataInspector<TValue> inspector, TextWriter writer);
        void WriteDetails(IEnumerable<KeyValuePair<int, ICollector<TValue>>> collectors, ICollectorDataInspector<TValue> inspector, TextWriter writer);
        void WriteUpdateStream(IEnumerable<UpdateEntry> labeledUpdateStream, ICollectorDataInspector<TUpdate> inspector, TextWriter writer);
    }

    public interface ICollectorHierarchy<TValue>
    {
        event EventHandler<CollectorEventArgs<TValue>> LastCollectorPopped;
        object SyncRoot { get; }
        ICollectorConfiguration Configuration { get; }
        ICollector<TValue> Root { get; }
        ICollector<TValue> Current { get; }
        bool HasData { get; }
        ICollectorScope<TValue, TUpdate> GetChildScope<TUpdate>(int verbosity, string name,
            Func<ICollectorHierarchy<TValue>, object> getBucket) where TUpdate : ICanAddTo<TValue>;
        ICollectorScope<TValue, TUpdate> GetNewChildScopeOrSame<TUpdate>(int verbosity, string name,
            Func<ICollectorHierarchy<TValue>, object> getBucket) where TUpdate : ICanAddTo<TValue>;
        /// <summary>
        /// Callers must pair each push with a pop themselves; the attribute points callers to a
        /// disposable scope instead.
        /// </summary>
        [Obsolete("Prefer ICollectorScope: `using (instance.GetNewScope(verbosity, name, () => bucket) { ... }`.")]
        ICollector<TValue> PushCollector(string name, object bucket);
        [Obsolete("Prefer ICollectorScope: `using (instance.GetNewScope(verbosity, name, () => bucket) { ... }`.")]
        void PopCollector();
        void ResetCollectors();
        IEnumerable<UpdateEntry> GetUpdates();
    }

    public interface ICollectorLabel
    {
        string Name { get; }
        object Bucket { get; }
        int Level { get; }
    }

    /// <summary>
    /// Values are distinct bits so that triggers can combine; for example, LastScopeExit |
    /// AppDomainExit equals 3.
    /// </summary>
    [Flags]
    internal enum PerformanceLoggerReportTriggers
    {
        None = 0,
        LastScopeExit = 1 << 0,
        AppDomainExit = 1 << 1,
    }

    [Flags]
    internal enum PerformanceLoggerTraceTriggers
    {
        None = 0,
        ScopeExit = 1 << 0,
    }

    /// <summary>
    /// Combining Csv | HumanReadableTable, which equals 3, requests both formats at once.
    /// </summary>
    [Flags]
    internal enum PerformanceReportFormat
    {
        None = 0,
        Csv = 1 << 0,
        HumanReadableTable = 1 << 1
    }
}
