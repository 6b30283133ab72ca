using System;
using System.Collections.Generic;

namespace Ranorex.Core.Reporting {
    /// <summary>
    /// Stores strings for lookups
    /// </summary>
    internal class StringInternTable {
        /// <summary>
        /// Transform a string to an interned version
        /// </summary>
        /// <param name="value">the string to translate</param>
        /// <returns>the interned string</returns>
        public string Intern(string value) {
            // Null and empty strings are returned unchanged and never stored.
            if(string.IsNullOrEmpty(value)) {
                return value;
            }

            // string.IsInterned only looks up the runtime pool and never adds to it. This path
            // takes no lock.
            var interned = string.IsInterned(value);
            if(interned != null) {
                return interned;
            }

            lock(sync) {
                if(!table.TryGetValue(value, out interned)) {
                    // The first instance stored wins, and later equal strings receive that
                    // instance.
                    table[value] = interned = value;
                }
            }

            return interned;
        }

        /// <summary>
        /// Transforms a Case Insenstive String to an intern version
        /// </summary>
        /// <param name="value">the string to interns</param>
        public CaseInsensitiveString Intern(CaseInsensitiveString value) {
            if(value == null) {
                return null;
            }

            CaseInsensitiveString interned;
            lock(sync) {
                if(!tableCi.TryGetValue(value, out interned)) {
                    tableCi[value] = interned = value;
                }
            }
            return interned;
        }

        /// <summary>
        /// Clears all strings from the intern table.
        /// </summary>
        public void Clear() {
            // Only the string table is cleared; case-insensitive entries remain.
            lock(sync) {
                table.Clear();
            }
        }

        /// <summary>
        /// Converts a dictionary into an interned dictionary
        /// </summary>
        public Dictionary<string, string> InternMapValues(IDictionary<string, string> map) {
            // Always returns a new dictionary, empty for null input. Keys are copied as is,
            // without interning.
            var newMap = new Dictionary<string, string>();
            if(map != null) {
                foreach(var item in map) {
                    newMap[item.Key] = Intern(item.Value);
                }
            }
            return newMap;
        }

        /// <summary>
        /// A single lock guards both tables. Each table grows without limit until Clear.
        /// </summary>
        private readonly object sync = new();
        private readonly Dictionary<string, string> table = new(100);
        private readonly Dictionary<CaseInsensitiveString, CaseInsensitiveString> tableCi = new(100);
    }
}
