/*
 * Pairs a document name with a guid and compares pairs by both parts, matching the name without
 * regard to case, so a HashSet<DocId> keeps one entry per distinct pair. FromRequestDict and
 * ToRequestDict convert between such sets and the name-to-guids dictionary used in requests.
 * CompareIdsOnly lets callers match on the guid alone. FuncEqualityComparer builds an
 * IEqualityComparer from delegates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ranorex.Rox.Shared.Protocol
{
    /// <summary>
    /// Assigns a guid (UUID) to a text document that is part of the solution.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public sealed class DocId : IEquatable<DocId>
    {
        private readonly string doc;
        private readonly Guid id;

        /// <summary>
        /// Compare by id only
        /// </summary>
        public static readonly FuncEqualityComparer<DocId> CompareIdsOnly =
            new FuncEqualityComparer<DocId>(
                (x, y) => Equals(x.id, y.id),
                x => x.id.GetHashCode());

        private string DebuggerDisplay => $"[{id}, {doc}]";

        public DocId(string doc, Guid id)
        {
            this.doc = doc;
            this.id = id;
        }

        /// <summary>
        /// Flattens each name and each of its guids into pairs, and the set drops repeats. For
        /// example, {"a.cs": [g1, g1, g2]} yields two entries, and keys that differ only in case
        /// collapse when they carry the same guid.
        /// </summary>
        public static HashSet<DocId> FromRequestDict(Dictionary<string, IEnumerable<Guid>> rd) =>
            new HashSet<DocId>(from k in rd.Keys from v in rd[k] select new DocId(k, v));

        /// <summary>
        /// Groups by exact name using ToLookup's default comparer, so names that differ only in
        /// case become separate keys, unlike in Equals. Each guid sequence is a lazy query over its
        /// group.
        /// </summary>
        public static Dictionary<string, IEnumerable<Guid>> ToRequestDict(IEnumerable<DocId> ids) =>
            ids.ToLookup(i => i.doc).ToDictionary(g => g.Key, g => from i in g select i.id);

        /// <summary>
        /// Equal only when the guids match and the names match ignoring case.
        /// </summary>
        public bool Equals(DocId other) =>
            other != null && other.id == id && other.doc.Equals(doc, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as DocId);

        /// <summary>
        /// Hashes the name with the same case-insensitive comparer that Equals uses, so "A.cs" and
        /// "a.cs" with the same guid hash alike and stay consistent in hash sets.
        /// </summary>
        public override int GetHashCode() => id.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(doc);

        public override string ToString() => $"{id}[{doc}]";

        public Guid ToGuid() => id;
    }

    /// <summary>
    /// IEqualityComparer using a supplied function.
    /// </summary>
    public sealed class FuncEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> comparer;
        private readonly Func<T, int> hash;

        /// <summary>
        /// Without a hash delegate, falls back to the object's own GetHashCode. That hash must
        /// agree with the supplied comparer, or hash-based collections will miss matches.
        /// </summary>
        public FuncEqualityComparer(Func<T, T, bool> comparer)
            : this(comparer, t => t.GetHashCode())
        {
        }

        public FuncEqualityComparer(Func<T, T, bool> comparer, Func<T, int> hash)
        {
            this.comparer = comparer;
            this.hash = hash;
        }

        public bool Equals(T x, T y) => comparer(x, y);

        public int GetHashCode(T obj) => hash(obj);
    }
}
