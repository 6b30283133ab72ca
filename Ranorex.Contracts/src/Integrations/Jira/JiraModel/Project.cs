/*
 * Wraps one Jira project response and exposes its parsed id and name. Equality and hashing follow
 * the id.
 */
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira.JiraModel
{
    internal class Project
    {
        public IDictionary<string, object> Data { get; }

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
                // This getter has no guard: a missing or non-string "name" throws, and ToString
                // fails the same way.
                return new Name((string)this.Data["name"]);
            }
        }

        private Project(IDictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public static Project FromResponse(IDictionary<string, object> data)
        {
            return new Project(data);
        }

        public override bool Equals(object obj)
        {
            return obj is Project project &&
                    project.Id.Equals(this.Id);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            // JiraId.ToString returns only the key. The part in parentheses is therefore the key,
            // or the placeholder key when the response has none.
            return this.Name + " (" + this.Id.ToString() + ")";
        }
    }
}
