/*
 * Wraps one Jira user response and reads the email, account id, name and active flag. Each falls
 * back to an empty string or false when its key is missing or holds another type. Equality,
 * hashing and ToString all use the account id.
 */
using System.Collections.Generic;

using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira.JiraModel
{
    internal class JiraUser
    {
        public IDictionary<string, object> Data { get; }

        private JiraUser(IDictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public string Email
        {
            get
            {
                return Data.TryGetValue("emailAddress", out var value) && value is string stringValue
                    ? stringValue
                    : string.Empty;
            }
        }

        public string Id
        {
            get
            {
                return Data.TryGetValue("accountId", out var value) && value is string stringValue
                    ? stringValue
                    : string.Empty;
            }
        }

        public bool IsActive
        {
            get
            {
                // True only when "active" is present, is a boolean and is true.
                return Data.TryGetValue("active", out var value) && value is bool boolValue && boolValue;
            }
        }

        public string Name
        {
            get
            {
                return Data.TryGetValue("name", out var value) && value is string stringValue
                    ? stringValue
                    : string.Empty;
            }
        }

        public string Username
        {
            get
            {
                // Returns the text before the first '@'. An email without '@' is returned whole,
                // and a missing email gives an empty string.
                return this.Email.Split('@')[0];
            }
        }

        public static JiraUser FromResponse(IDictionary<string, object> data)
        {
            return new JiraUser(data);
        }

        public override bool Equals(object obj)
        {
            // Users with no account id all share the empty id, so they compare equal to each
            // other.
            return obj is JiraUser user &&
                   user.Id.Equals(this.Id);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        public override string ToString()
        {
            return this.Id;
        }
    }
}
