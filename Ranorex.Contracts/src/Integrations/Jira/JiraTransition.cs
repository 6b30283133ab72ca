/*
 * Wraps one Jira transition response and reads its name each time it is accessed.
 */
using System.Collections.Generic;

using Ranorex.Common.Validation;
using Ranorex.Common.Types;

namespace Ranorex.Contracts.Integrations.Jira
{
    internal sealed class JiraTransition
    {
        public Dictionary<string, object> Data { get; }

        /// <summary>
        /// This getter has no guard, so a missing or non-string "name" throws when Name is read.
        /// </summary>
        public Name Name => new Name((string)this.Data["name"]);

        private JiraTransition(Dictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public static JiraTransition FromResponse(Dictionary<string, object> data)
        {
            return new JiraTransition(data);
        }
    }
}
