/*
 * Wraps one issue type response and reads its id, name and subtask flag on demand. Two issue types
 * are equal when their parsed ids match on both key and number.
 */
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira.JiraModel
{
    internal class IssueType
    {
        public Dictionary<string, object> Data { get; }

        public JiraId Id
        {
            get
            {
                return JiraId.FromResponse(this.Data);
            }
        }

        public Name Name
        {
            get
            {
                // This getter has no guard, so a missing or non-string "name" throws. ToString's
                // null check does not cover that case.
                return new Name((string)this.Data["name"]);
            }
        }

        public bool Subtask
        {
            get
            {
                // Throws when "subtask" is missing or is not a boolean.
                return (bool)this.Data["subtask"];
            }
        }

        public IssueType(Dictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public static IssueType FromResponse(Dictionary<string, object> data)
        {
            return new IssueType(data);
        }

        public override bool Equals(object obj)
        {
            return obj is IssueType type &&
                    type.Id.Equals(this.Id);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            return this.Name?.Value;
        }
    }
}
