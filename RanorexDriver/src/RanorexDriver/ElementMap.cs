/*
 * Keeps per-session registries of UI elements under generated ids, using a concurrent dictionary
 * of concurrent dictionaries with case-insensitive keys at both levels. Add creates a session's
 * registry on first use and returns the new id. TryGet, both Remove overloads and PurgeInvalid
 * look up or drop entries and do nothing for an unknown session.
 */
using Ranorex.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace RanorexDriver
{
    public class ElementMap : IElementMap
    {
        internal class ElementEntry
        {
            public string Id { get; set; }
            public Element Value { get; set; }
        }

        readonly ConcurrentDictionary<string, ConcurrentDictionary<string, ElementEntry>> map = new ConcurrentDictionary<string, ConcurrentDictionary<string, ElementEntry>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns false with a null element when either the session or the id is unknown.
        /// </summary>
        public bool TryGet(string sessionId, string elementId, out Element element)
        {
            element = null;
            if (!map.TryGetValue(sessionId, out var elements))
            {
                return false;
            }

            if (elements.TryGetValue(elementId, out var entry))
            {
                element = entry.Value;
                return true;
            }
            return false;
        }

        public string Add(string sessionId, Element element)
        {
            if (!map.TryGetValue(sessionId, out var elements))
            {
                elements = (map[sessionId] = new ConcurrentDictionary<string, ElementEntry>(StringComparer.OrdinalIgnoreCase));
            }

            // The id from Uuid.New() is also stored in the entry, so PurgeInvalid can remove
            // entries by it.
            var id = Uuid.New();
            elements[id] = new ElementEntry { Id = id, Value = element };
            return id;
        }

        public void Remove(string sessionId, string elementId)
        {
            if (map.TryGetValue(sessionId, out var elements))
            {
                elements.TryRemove(elementId, out _);
            }
        }

        public void Remove(string sessionId)
        {
            map.TryRemove(sessionId, out _);
        }

        /// <summary>
        /// Ids of elements whose Valid is false are gathered first and removed after the scan.
        /// </summary>
        public void PurgeInvalid(string sessionId)
        {
            if (map.TryGetValue(sessionId, out var elements))
            {
                var toRemove = new List<string>();
                foreach (var entry in elements)
                {
                    if (!entry.Value.Value.Valid)
                    {
                        toRemove.Add(entry.Value.Id);
                    }
                }
                foreach (var id in toRemove)
                {
                    elements.TryRemove(id, out _);
                }
            }
        }
    }
}
