/*
 * Wraps a deep copy of a Jira issue response and reads its id, issue type, title and status from
 * it. The typed getters walk the nested "fields" dictionaries with SubDict. They return fixed
 * placeholder text when a key is missing or a value has the wrong type. Setting Id writes into the
 * same dictionary that Data exposes.
 */
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira
{
    internal sealed class JiraIssue
    {
        readonly Dictionary<string, object> _data;

        public Dictionary<string, object> Data => this._data;

        public JiraId Id
        {
            // Parses the id again on each read, so edits made through Data or the setter show up
            // at once.
            get { return JiraId.FromResponse(this._data); }
            set { value.InsertInto(this._data); }
        }

        public Name IssueType
        {
            get
            {
                try
                {
                    // The catch covers missing keys and wrong types at every level. For example, a
                    // response with no "issuetype" under "fields" yields the placeholder name.
                    IReadOnlyDictionary<string, object> issue = _data.SubDict("fields");
                    IReadOnlyDictionary<string, object> type = issue.SubDict("issuetype");
                    return new Name((string)type["name"]);
                }
                catch
                {
                    return new Name("Issue type not available");
                }
            }
        }

        public Readable Title
        {
            get
            {
                try
                {
                    IReadOnlyDictionary<string, object> issue = _data.SubDict("fields");
                    return new Readable((string)issue["summary"]);
                }
                catch
                {
                    return new Readable("Issue title not available");
                }
            }
        }

        public Name Status
        {
            get
            {
                try
                {
                    IReadOnlyDictionary<string, object> issue = _data.SubDict("fields");
                    IReadOnlyDictionary<string, object> status = issue.SubDict("status");
                    return new Name((string)status["name"]);
                }
                catch
                {
                    return new Name("Status not available");
                }
            }
        }

        private JiraIssue(Dictionary<string, object> data)
        {
            _data = data.CheckNotNull(nameof(data));
        }

        internal static JiraIssue FromResponse(IReadOnlyDictionary<string, object> response)
        {
            // Because the data is copied, edits through Data or the Id setter leave the caller's
            // own nested dictionaries untouched.
            return new JiraIssue(DictUtils.CopyDict(response));
        }
    }
}
