/*
 * Keeps FieldInfo entries keyed by their field's system name in a sorted list. Enumeration and the
 * dictionary export therefore follow key order, not insertion order. The constructor and the range
 * method skip names that are already present, while Add rejects them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ranorex.Common.Extensions;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal sealed class FieldInfoCollection : IEnumerable<FieldInfo>
    {
        private readonly SortedList<string, FieldInfo> fieldInfos = new SortedList<string, FieldInfo>();

        #region Public member API

        public FieldInfoCollection()
        {
        }

        public FieldInfoCollection(IEnumerable<FieldInfo> fieldInfos)
        {
            // The first entry for a system name is kept, and later entries with the same name are
            // dropped.
            AddRangeWithoutDuplicates(fieldInfos);
        }

        public void Add(FieldInfo fi)
        {
            // SortedList.Add throws ArgumentException when the system name is already a key.
            fieldInfos.Add(fi.Field.SystemName, fi);
        }

        public void AddWithoutDuplicates(FieldInfo fi)
        {
            if (fieldInfos.ContainsKey(fi.Field.SystemName))
            {
                return;
            }

            Add(fi);
        }

        public void AddRangeWithoutDuplicates(IEnumerable<FieldInfo> fis)
        {
            fis.ForAll(AddWithoutDuplicates);
        }

        public Dictionary<string, Object> ToDictionary()
        {
            var res = new Dictionary<string, Object>();
            // The field's own Value wins, and Default fills in only when Value is null. For
            // example, Value null with Default 3 exports 3, while Value 0 exports 0.
            fieldInfos.Values.ForAll(fi => res.Add(fi.Field.SystemName, fi.Field.Value ?? fi.Default));
            return res;
        }

        #endregion Public member API

        #region IEnumerable implementation

        public IEnumerator<FieldInfo> GetEnumerator()
        {
            return fieldInfos.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return fieldInfos.Values.GetEnumerator();
        }

        #endregion IEnumerable implementation
    }
}
