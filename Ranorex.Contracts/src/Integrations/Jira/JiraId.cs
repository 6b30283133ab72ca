/*
 * Identifies a Jira entity by a string key and a numeric id, read from a response dictionary or
 * given directly. FromResponse falls back to placeholder values when either field is absent or
 * malformed. InsertInto writes the identity back into a dictionary. Equality and hashing use both
 * key and number.
 */
using System.Collections.Generic;

using Ranorex.Common.Data;
using Ranorex.Common.Types;

namespace Ranorex.Contracts.Integrations.Jira
{
    internal sealed class JiraId
    {
        private static readonly long NoId = -1L;

        private static readonly string NoKey = "No-Project-Available";

        public string Key { get; }

        public long Num { get; }

        private JiraId(string key, long id)
        {
            this.Key = key;
            this.Num = id;
        }

        public static JiraId FromResponse(IDictionary<string, object> response)
        {
            var id = NoId;
            var key = NoKey;
            if (response.TryGetValue("key", out var rawKey) && rawKey is string stringKey)
            {
                key = stringKey;
            }
            // The id arrives as a string. "10042" gives 10042, while "abc" fails to parse and
            // resets the id to -1. A missing or non-string id keeps -1.
            if (response.TryGetValue("id", out var rawId)
                && rawId is string stringId
                && !long.TryParse(stringId, out id))
            {
                id = NoId;
            }

            return new JiraId(key, id);
        }

        public static JiraId Create(string key, long id)
        {
            return new JiraId(key, id);
        }

        public Name AsProjKey()
        {
            return new Name(Key);
        }

        public string AsUrlParam()
        {
            return Key;
        }

        public void InsertInto(Dictionary<string, object> response)
        {
            // Writes only one field: the key when it is present, otherwise the number. An id built
            // by FromResponse always has a non-null key, so it writes the key.
            if (Key != null)
            {
                response["key"] = Key;
                return;
            }
            response["id"] = Num;
        }

        public override string ToString()
        {
            return this.Key;
        }

        public override bool Equals(object obj)
        {
            return obj is JiraId jirid &&
                   this.Key == jirid.Key &&
                   this.Num == jirid.Num;
        }

        public override int GetHashCode()
        {
            return HashHelper.HashCode(Key, Num);
        }
    }
}
