/*
 * Wraps one autocomplete field entry and reads its value name, searchable flag and operator list.
 * When the entry lacks a key or holds an unexpected type, each getter returns a default: a
 * placeholder name, false, or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira.JiraModel
{
    internal class FieldAutoCompleteData
    {
        public IDictionary<string, object> Data { get; }

        public Name Name
        {
            get
            {
                try
                {
                    return new Name((string)Data["value"]);
                }
                catch (Exception)
                {
                    return new Name("Name not available");
                }
            }
        }

        public bool Searchable
        {
            get
            {
                try
                {
                    // Expects the flag as a string such as "true". A real boolean value fails the
                    // string cast and yields false.
                    return bool.Parse((string)Data["searchable"]);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public IEnumerable<string> Operators
        {
            get
            {
                try
                {
                    // Only the lookup and the cast to object[] are guarded here. The Select runs
                    // lazily, when the caller enumerates the result.
                    return ((object[])Data["operators"])
                            .Select(op => op.ToString());
                }
                catch (Exception)
                {
                    return new List<string>();
                }
            }
        }

        private FieldAutoCompleteData(IDictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public static FieldAutoCompleteData FromResponse(Dictionary<string, object> data)
        {
            return new FieldAutoCompleteData(data);
        }
    }
}
