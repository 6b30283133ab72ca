/*
 * Identifies an item by document path and GUID, comparing paths case-insensitively. It converts to
 * and from the path-to-GUIDs dictionaries used in requests, and offers a comparer that looks at
 * the GUID alone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ranorex.Rox.Shared.Protocol
{
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public sealed class DocId : IEquatable<DocId>
    {
        readonly string doc;
        readonly Guid id;
        
        string DebuggerDisplay => $"[{id}, {doc}]";
        
        public DocId(string doc, Guid id)
        {
            this.doc = doc;
            this.id = id;
        }

        /// <summary>
        /// Flattens each path's GUIDs into DocIds; the set merges pairs that differ only in path
        /// casing.
        /// </summary>
        public static HashSet<DocId> FromRequestDict(Dictionary<string, IEnumerable<Guid>> rd)
            => new HashSet<DocId>(rd.Keys.SelectMany(k => rd[k].Select(v => new DocId(k, v))));

        /// <summary>
        /// ToLookup uses the default case-sensitive key comparer, so "A.cs" and "a.cs" become
        /// separate keys even though their DocIds can be equal.
        /// </summary>
        public static Dictionary<string, IEnumerable<Guid>> ToRequestDict(IEnumerable<DocId> ids)
            => ids.ToLookup(i => i.doc)
                .ToDictionary(
                    g => g.Key,
                    g => (IEnumerable<Guid>)g.Select(i => i.id));

        public bool Equals(DocId other)
        {
            return other != null && other.id == id && other.doc.Equals(doc, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DocId);
        }

        public override int GetHashCode()
        {
            // Hashes the path with the same OrdinalIgnoreCase comparer that Equals uses, so equal
            // DocIds always hash alike.
            return id.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(doc);
        }
        
        public override string ToString()
        {
            return $"{id}[{doc}]";
        }

        public Guid ToGuid() => id;
        
        /// <summary>
        /// Ignores the path entirely, so the same GUID under two files counts as one item.
        /// </summary>
        public static readonly FuncEqualityComparer<DocId> CompareIdsOnly =
	        new FuncEqualityComparer<DocId>(
		        (x, y) => object.Equals(x.id, y.id)
		        , x => x.id.GetHashCode());
    }

    public sealed class FuncEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> comparer;
        private readonly Func<T, int> hash;
 
        /// <summary>
        /// Falls back to T's own GetHashCode, which must agree with the supplied comparer.
        /// </summary>
        public FuncEqualityComparer(Func<T, T, bool> comparer): this(comparer, t => t.GetHashCode())
        {
        }
 
        public FuncEqualityComparer(Func<T, T, bool> comparer, Func<T, int> hash)
        {
            this.comparer = comparer;
            this.hash = hash;
        }
 
        public bool Equals(T x, T y)
        {
            return comparer(x, y);
        }
 
        public int GetHashCode(T obj)
        {
            return hash(obj);
        }
    }
}
