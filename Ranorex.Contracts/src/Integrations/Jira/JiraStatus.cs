/*
 * Wraps one Jira status response and reads its name and numeric id, with fallbacks. Statuses are
 * compared by that id.
 */
using System;
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira
{
    internal sealed class JiraStatus
    {
        public Dictionary<string, object> Data { get; }

        public Name Name
        {
            get
            {
                try
                {
                    return new Name((string)Data["name"]);
                }
                catch (Exception)
                {
                    return new Name("Name not available");
                }
            }
        }

        public int Id
        {
            get
            {
                try
                {
                    // The id is stored as a string. "3" gives 3, while a missing, non-string or
                    // non-numeric id gives 0.
                    return int.Parse((string)Data["id"]);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        private JiraStatus(Dictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public static JiraStatus FromResponse(Dictionary<string, object> data)
        {
            return new JiraStatus(data);
        }

        public override bool Equals(object obj)
        {
            if (obj is JiraStatus status)
            {
                // Because failures map to 0, any two statuses without a readable id compare equal.
                return status.Id.Equals(this.Id);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            // The Name getter always returns an object here, so this gives the stored name or the
            // placeholder.
            return this.Name?.Value;
        }
    }
}
