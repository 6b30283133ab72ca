/*
 * Holds the Jira settings that JiraDataStore persists: server and project, named issue templates,
 * and options for creating links and for updating issues. Collection properties start empty rather
 * than null, so a new instance can be filled in without extra checks.
 */
using System.Collections.Generic;
using Ranorex.Contracts.Integrations.Jira;

namespace Ranorex.Integrations.Jira.Settings
{
    /// <summary>
    /// Data transfer object for the Jira settings.
    /// </summary>
    internal class JiraSettingsDto
    {
        public string ServerUrl { get; set; }

        public string ProjectKey { get; set; }

        /// <summary>
        /// Starts empty, so a fresh settings object has no null list unless a setter assigns one.
        /// </summary>
        public List<JiraIssueTemplateDto> Templates { get; set; } = new List<JiraIssueTemplateDto>();

        public CreateJiraLinkSettingsDto CreateLinkSettings { get; set; } = new CreateJiraLinkSettingsDto();

        public UpdateJiraIssueSettingsDto UpdateIssueSettings {get; set; } = new UpdateJiraIssueSettingsDto();

        /// <summary>
        /// Link creation is off by default, because Enabled starts false.
        /// </summary>
        public class CreateJiraLinkSettingsDto
        {
            public bool Enabled { get; set; }

            public string IssueType { get; set; }

            public Dictionary<string, string> UrlSettings { get; set; } = new Dictionary<string, string>();
        }

        /// <summary>
        /// Issue updates are off by default. Attachments starts as an empty array rather than null.
        /// </summary>
        public class UpdateJiraIssueSettingsDto
        {
            public bool Enabled { get; set; }

            public string ClosedState { get; set; }

            public string OpenState { get; set; }

            public bool ShouldUploadVideo { get; set; }

            public string CreationTemplate { get; set; }

            public string[] Attachments { get; set; } = new string[0];
        }

        public class JiraIssueTemplateDto
        {
            public string Name { get; set; }

            /// <summary>
            /// Values are typed object, so a template body can carry values of any kind under each
            /// key.
            /// </summary>
            public Dictionary<string, object> Body { get; set; } = new Dictionary<string, object>();
        }
    }
}
