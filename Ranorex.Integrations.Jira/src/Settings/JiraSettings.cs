using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Core.Variables;
using static Ranorex.Core.Variables.WellKnownVariables;

namespace Ranorex.Integrations.Jira.Settings
{
    /// <summary>
    /// Represents all settings, like URL to Jira server and Issue settings.
    /// </summary>
    internal class JiraSettings
    {

        private JiraSettings()
        {
        }

        /// <summary>
        /// Gets or sets the Jira server URL.
        /// </summary>
        public Uri ServerUrl { get; set; }

        /// <summary>
        /// Gets or sets the Jira project key.
        /// </summary>
        public Name ProjectKey { get; set; }

        /// <summary>
        /// Gets or sets the templates.
        /// </summary>
        public List<JiraIssueTemplate> Templates { get; set; } = new List<JiraIssueTemplate>();

        /// <summary>
        /// Gets or sets the Jira settings for creating Jira links.
        /// </summary>      
        public CreateJiraLinkSettings CreateLinkSettings { get; set; } = new CreateJiraLinkSettings();


        /// <summary>
        /// Gets or sets the Jira settings for updating Jira issues.
        /// </summary>
        public UpdateJiraIssueSettings UpdateIssueSettings { get; set; } = new UpdateJiraIssueSettings();

        /// <summary>
        /// Creates settings from given dto.
        /// </summary>
        /// <param name="settingsDto"></param>
        /// <returns></returns>
        public static JiraSettings FromDto(JiraSettingsDto settingsDto)
        {
            var settings = new JiraSettings
            {
                ServerUrl = CreateUri(settingsDto.ServerUrl, nameof(settingsDto.ServerUrl)),
                ProjectKey = CreateName(settingsDto.ProjectKey, nameof(settingsDto.ProjectKey)),
            };

            foreach (var templateDto in settingsDto.Templates)
            {
                var templateName = CreateName(templateDto.Name, "Templates");
                // The body is copied so that edits made to a template later, such as filling in
                // user ids, do not change the dictionary inside the DTO.
                var body = new Dictionary<string, object>(templateDto.Body); //Create copy
                var newTemplate = new JiraIssueTemplate(templateName, body);

                settings.Templates.Add(newTemplate);
            }

            var createLinkSettings = settings.CreateLinkSettings;
            createLinkSettings.IssueType = CreateName(settingsDto.CreateLinkSettings.IssueType, "CreateLinkSettings.IssueType");
            createLinkSettings.UrlSettings = settingsDto.CreateLinkSettings.UrlSettings;
            // The link settings object is reached in two ways here, through the local variable and
            // through settings.CreateLinkSettings. Both refer to the same instance.
            settings.CreateLinkSettings.Enabled = settingsDto.CreateLinkSettings.Enabled;

            var updateIssueSettings = settings.UpdateIssueSettings;
            updateIssueSettings.ClosedState = CreateName(settingsDto.UpdateIssueSettings.ClosedState, "UpdateIssueSettings.ClosedState");
            updateIssueSettings.OpenState = CreateName(settingsDto.UpdateIssueSettings.OpenState, "UpdateIssueSettings.OpenState");
            updateIssueSettings.CreationTemplate = CreateName(settingsDto.UpdateIssueSettings.CreationTemplate, "UpdateIssueSettings.CreationTemplate");
            // Settings cannot be loaded if the creation template is missing or has no issue type.
            // The update task depends on that issue type to build its search.
            VerifyTemplate(settings, settings.UpdateIssueSettings.CreationTemplate);
            settings.UpdateIssueSettings.Enabled = settingsDto.UpdateIssueSettings.Enabled;
            settings.UpdateIssueSettings.ShouldUploadVideo = settingsDto.UpdateIssueSettings.ShouldUploadVideo;
            foreach (var att in settingsDto.UpdateIssueSettings.Attachments)
            {
                // Duplicate attachment paths from the DTO are dropped here, and the first
                // occurrence keeps its place in the order.
                settings.UpdateIssueSettings.AddAttachmnet(att);
            }

            return settings;
        }

        /// <summary>
        /// Creates a settings dto from the settings.
        /// </summary>
        /// <returns></returns>
        public JiraSettingsDto ToDto()
        {
            // The DTO is built with collection initializers on its nested objects, which assumes
            // the DTO constructor has already created CreateLinkSettings and UpdateIssueSettings.
            return new JiraSettingsDto
            {
                ServerUrl = ServerUrl?.ToString(),
                ProjectKey = ProjectKey?.Value,
                Templates = Templates.Select(
                        t => new JiraSettingsDto.JiraIssueTemplateDto
                        {
                            Name = t.Name.Value,
                            Body = t.Body.CopyDict()
                        })
                    .ToList(),
                CreateLinkSettings =
                {
                    Enabled = this.CreateLinkSettings.Enabled,
                    IssueType = this.CreateLinkSettings.IssueType?.Value,
                    UrlSettings = this.CreateLinkSettings.UrlSettings
                },
                UpdateIssueSettings =
                {
                    Enabled = this.UpdateIssueSettings.Enabled,
                    ClosedState = this.UpdateIssueSettings.ClosedState?.Value,
                    OpenState = this.UpdateIssueSettings.OpenState?.Value,
                    ShouldUploadVideo = this.UpdateIssueSettings.ShouldUploadVideo,
                    CreationTemplate = this.UpdateIssueSettings.CreationTemplate?.Value,
                    Attachments = this.UpdateIssueSettings.Attachments
                }
            };
        }

        /// <summary>
        /// Gets a template with the given name.
        /// </summary>
        /// <param name="name">The name of the template.</param>
        /// <returns>The template with the given name.</returns>
        public JiraIssueTemplate GetTemplate(Name name)
        {
            // First throws InvalidOperationException when no template has this name. If two
            // templates share a name, the earlier one is used.
            return Templates.First(t => t.Name.Equals(name));
        }

        /// <summary>
        /// Gets the issue URL.
        /// </summary>
        /// <param name="issue">The issue.</param>
        /// <returns></returns>
        public Uri GetIssueUrl(JiraIssue issue)
        {
            // A trailing slash is trimmed so that a server URL ending in "/" does not produce
            // "//projects".
            var serverUrl = ServerUrl.ToString().TrimEnd('/');
            return new Uri($"{serverUrl}/projects/{this.ProjectKey}/issues/{issue.Id}");
        }

        /// <summary>
        /// Creates new project integration settings with default values.
        /// </summary>
        /// <returns></returns>
        internal static JiraSettings CreateNewProjectDefaultSettings()
        {
            var settings = new JiraSettings
            {
                CreateLinkSettings =
                {
                    UrlSettings =
                    {
                        { "summary", "Ranorex test case $(TestCaseName)"}
                    }
                },
                UpdateIssueSettings =
                {
                    CreationTemplate = new Name("template1")
                }
            };

            var newTemplate = new JiraIssueTemplate(new Name("template1"), new Dictionary<string, object>());
            newTemplate.AddOrUpdateField("summary".ToName(), "Ranorex test case $(TestCaseName)");
            // The new template's description holds the test case tag variable, so created issues
            // carry the tag that later searches look for.
            newTemplate.AddOrUpdateField("description".ToName(), VarTag(TestCaseTag));
            settings.Templates.Add(newTemplate);

            return settings;
        }

        private static Name CreateName(string name, string varName)
        {
            try
            {
                // Any failure to build a Name, such as a null or empty string, is reported using
                // the name of the setting instead of the underlying error.
                return new Name(name);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"{varName} is invalid or missing.", ex);
            }
        }

        private static Uri CreateUri(string uri, string varName)
        {
            try
            {
                // Only absolute URIs are accepted, because issue links are built by appending
                // paths to this value.
                return new Uri(uri, UriKind.Absolute);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"{varName} is invalid or missing.", ex);
            }
        }

        private static void VerifyTemplate(JiraSettings settings, Name template)
        {
            try
            {
                settings.GetTemplate(template);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Invalid template {template}.", ex);
            }
            // The template is looked up a second time here because the first lookup only checks
            // that it exists.
            if (!settings.GetTemplate(template).IssueType.HasValue)
            {
                throw new ArgumentException($"Invalid template {template} - issue type missing");
            }
        }

        /// <summary>
        /// Represents generic settings for Jira CI tasks.
        /// </summary>
        public class CommonTaskSettings
        {
            /// <summary>
            /// Gets or sets whether this task is enabled.
            /// </summary>
            public bool Enabled { get; set; }
        }

        /// <summary>
        /// Represents the settings for creating Jira issue links.
        /// </summary>
        public class CreateJiraLinkSettings : CommonTaskSettings
        {
            /// <summary>
            /// Gets or sets the issue type to create as link.
            /// </summary>
            public Name IssueType { get; set; }

            /// <summary>
            /// Gets or sets the dictionary of options to render in the link body.
            /// </summary>
            public Dictionary<string, string> UrlSettings { get; set; } = new Dictionary<string, string>();
        }

        /// <summary>
        /// Represents the settings for updating Jira issues.
        /// </summary>
        public class UpdateJiraIssueSettings : CommonTaskSettings
        {
            /// <summary>
            /// Gets or sets the Jira status name of the "closed" state.
            /// </summary>
            public Name ClosedState { get; set; } = new Name("Done");

            /// <summary>
            /// Gets or sets the Jira status name of the "open" state.
            /// </summary>
            public Name OpenState { get; set; } = new Name("Backlog");

            /// <summary>
            /// Gets or sets whether to upload the test execution video.
            /// </summary>
            public bool ShouldUploadVideo { get; set; }

            /// <summary>
            /// Gets or sets the name of the template to use when creating new Jira issues.
            /// </summary>
            public Name CreationTemplate { get; set; }

            /// <summary>
            /// Returns an array of attachment paths.
            /// </summary>
            public string[] Attachments => _attachments.ToArray();

            private List<string> _attachments = new List<string>();

            /// <summary>
            /// Add an attachment
            /// </summary>
            /// <param name="attachmentPath"></param>
            public void AddAttachmnet(string attachmentPath)
            {
                // Comparison is an exact, case-sensitive string match, so paths that differ only
                // in case or in separators are both kept.
                if (!_attachments.Any(att => att == attachmentPath))
                {
                    _attachments.Add(attachmentPath);
                }
            }

            /// <summary>
            /// Delete an attachment from the path
            /// </summary>
            /// <param name="attachmentPath"></param>
            public void DeleteAttachmnet(string attachmentPath)
            {
                _attachments.Remove(attachmentPath);
            }
        }

        /// <summary>
        /// Represents a template for creating new Jira issues.
        /// </summary>
        public class JiraIssueTemplate
        {
            private readonly Dictionary<string, object> body;

            /// <summary>
            /// Creates a new template with the given name and body.
            /// </summary>
            /// <param name="name">The name of the template.</param>
            /// <param name="body">The body of the template.</param>
            public JiraIssueTemplate(Name name, Dictionary<string, object> body)
            {
                this.body = body;
                this.Name = name;
            }

            /// <summary>
            /// Gets the name of the template.
            /// </summary>
            public Name Name { get; }

            /// <summary>
            /// Gets or sets the issue type of the template. Is only available when the body contains an "issuetype" element.
            /// </summary>
            public Opt<Name> IssueType
            {
                get
                {
                    try
                    {
                        // The issue type is read from body["fields"]["issuetype"]["name"]. A
                        // missing level or a value of the wrong type gives None instead of
                        // throwing.
                        return this.Body
                                   .SubDict("fields")
                                   .SubDict("issuetype")
                                   .TryGetValue("name", out var value)
                                   ? new Name((string)value).ToOpt()
                                   : Opt<Name>.None;
                    }
                    catch
                    {
                        return Opt<Name>.None;
                    }
                }

                set
                {
                    // Setting None leaves any existing issuetype field unchanged, because it is
                    // never removed.
                    if (value.HasValue)
                    {
                        var issueTypeDict = new Dictionary<string, object>
                        {
                            { "name", value.Value.Value }
                        };
                        this.AddOrUpdateField("issuetype".ToName(), issueTypeDict);
                    }
                }
            }

            /// <summary>
            /// Gets the body of the template.
            /// </summary>
            public IReadOnlyDictionary<string, object> Body => this.body;

            /// <summary>
            /// Returns a dictionary with all dataset elements.
            /// </summary>
            public IDictionary<string, object> BodyFields
            {
                get
                {
                    //The "fields" dictionary node always exists on creation in settings UI, but the XML
                    //node might not exist if created for tests without requiring fields.
                    if (!this.body.ContainsKey("fields"))
                    {
                        // A null return means the body has no "fields" entry. Callers that index
                        // into it without a check will throw in that case.
                        return null;
                    }

                    return (Dictionary<string, object>)this.body["fields"];
                }
            }

            /// <summary>
            /// Adds or updates  the given field to the body.
            /// </summary>
            /// <param name="key">The key/name of the field.</param>
            /// <param name="value">The value of the field.</param>
            public void AddOrUpdateField(Name key, object value)
            {
                // A missing "fields" entry is created here, so this method works even on a body
                // where BodyFields returns null.
                var fields = (Dictionary<string, object>)this.body.GetOrAdd("fields", new Dictionary<string, object>());
                fields[key.Value] = value;
            }

            /// <summary>
            /// Removes the given field from the template.
            /// </summary>
            /// <param name="key">The key/name of the field.</param>
            public void RemoveField(Name key)
            {
                BodyFields?.Remove(key.Value);
            }
        }
    }
}
