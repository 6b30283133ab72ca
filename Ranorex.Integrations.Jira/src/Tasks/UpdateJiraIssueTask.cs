/*
 * Runs when a test case activity ends and keeps a Jira issue in line with the result. It first
 * searches Jira for an issue carrying the test case tag, then the short tag. It then renders the
 * activity report into a description through an XSL transform and moves image and video
 * placeholders out of that text into a list of attachments. A found issue is reopened and given
 * the new description when the test failed, or closed when it passed. When no issue is found, a
 * new one is created from the configured creation template, but only for a failed test. The
 * injected `api`, `vars` and `jqlBuilder` and the inherited `Settings` are shared by all steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
using NLog;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Core;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils.Xml;
using Ranorex.Core.Variables;
using Ranorex.Integrations.Jira.Resources;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Libs.Xml;
using JiraModel = Ranorex.Contracts.Integrations.Jira.JiraModel;

namespace Ranorex.Integrations.Jira.Tasks
{
    /// <summary>
    /// CI task that updates Jira issues.
    /// </summary>
    internal sealed class UpdateJiraIssueTask : EndTestCaseActivityTask
    {
        /// <summary>
        /// Upper bound on the description length; the trimming loop in CreateDescription removes
        /// report items until the rendered text is no longer than this.
        /// </summary>
        private const int JiraNumberOfStringCharactersMax = 32000;
        private readonly IJiraApi api;
        private readonly IVariableService vars;
        private readonly Logger logger = NLogReportTarget.GetLogger();
        private readonly IJqlBuilder jqlBuilder;

        /// <summary>
        /// The task name "autohandle", the settings store and the run parameters go to the base
        /// class; the other three dependencies are checked for null and kept for the whole task.
        /// </summary>
        public UpdateJiraIssueTask(
            Contracts.Integrations.IDataStore<JiraSettingsDto> settings,
            IJiraApi api,
            IVariableService vars,
            IJqlBuilder jqlBuilder,
            RunJiraParams jiraParams)
            : base(new CIName("autohandle"), settings, jiraParams)
        {
            this.api = api.CheckNotNull(nameof(api));
            this.vars = vars.CheckNotNull(nameof(vars));
            this.jqlBuilder = jqlBuilder.CheckNotNull(nameof(jqlBuilder));
        }
        
        /// <inheritdoc />
        public override void Execute(TestSuiteEntry entry, NodeStatus result, TestContainerActivity activity)
        {
            if (!CanExecute(entry, activity))
            {
                return;
            }

            // Both tags are read from the variable snapshot; the full tag is the one later written
            // into a newly created issue.
            var tcTag = new Name(vars.GetSnapshot().Vars[WellKnownVariables.TestCaseTag].ToString());
            var tcShortTag = new Name(vars.GetSnapshot().Vars[WellKnownVariables.TestCaseShortTag].ToString());

            Opt<JiraIssue> existingIssue;
            try
            {
                // The short tag is searched only when the full tag finds nothing. Any exception
                // here, including one from CreateJql when the creation template is missing, is
                // logged with the inner message when present, and the method returns without
                // creating an issue.
                existingIssue = SearchForTag(tcTag);
                if (!existingIssue.HasValue)
                {
                    existingIssue = SearchForTag(tcShortTag);
                }
            }
            catch (Exception ex)
            {
                var exceptionMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                logger.Error($"Error while searching for existing item {tcTag}: {exceptionMessage}");
                return;
            }

            // The description is built before the branch so both the update path and the create
            // path use the same text. The placeholder extraction edits it through ref, and the
            // paths configured in UpdateIssueSettings.Attachments are appended after the ones
            // found in the report.
            var description = CreateDescription(activity, Settings.UpdateIssueSettings.ShouldUploadVideo);
            var attachments = FindAttachmentsAndRemovePlaceholders(ref description, Settings.UpdateIssueSettings.ShouldUploadVideo);
            attachments.AddRange(Settings.UpdateIssueSettings.Attachments.Select(path => FilePath.FromString(path)));
            // An existing issue is handed on for every result; UpdateExistingIssue acts only on
            // Failed and Success.
            if (existingIssue.HasValue)
            {
                logger.Debug("Issue found, existing issue will be updated.");
                UpdateExistingIssue(existingIssue.Value, result, Settings, description, attachments);
                return;
            }

            // Only create "missing" issues for failed test cases
            if (result != NodeStatus.Failed)
            {
                return;
            }

            logger.Debug($"Issue not found, new issue with id '{tcTag}' will be created.");
            // Creation exceptions are rethrown by CreateNewIssue and are not caught here.
            CreateNewIssue(tcTag, Settings, description, attachments);
        }

        /// <inheritdoc />
        protected override JiraSettings.CommonTaskSettings GetTaskSettings(JiraSettings settings)
        {
            // Returns UpdateIssueSettings, whose Enabled flag belongs to this task.
            return settings.UpdateIssueSettings;
        }

        private static string IssueLink(JiraIssue issue, JiraSettings settings)
        {
            return $"<a href=\"{settings.GetIssueUrl(issue)}\">'{WebUtility.HtmlEncode(issue.Title.ToString())}'</a>";
        }

        private static string CreateDescription(TestContainerActivity activity, bool shouldUploadVideo)
        {
            var activityContent = new StringBuilder();
            // For run and data iterations, all children of the parent activity are printed under a
            // temporary root, and their XML is concatenated so the report covers the whole level.
            if (activity.ExecuteType == ActivityExecType.RunIteration ||
                activity.ExecuteType == ActivityExecType.DataIteration)
            {
                // For serial and parallel activities, we combine the report of all included activities at one level
                var target = new XmlDoc("temproot");
                foreach (IReportItem subActivity in activity.Parent.Children)
                {
                    Activity.PrintToNodeHelper(target, subActivity);
                }

                foreach (Libs.Xml.XmlNode node in target.Root.Children)
                {
                    activityContent.Append(node.ToXmlString());
                }
            }
            else
            {
                activityContent.Append(activity.ToXmlString());
            }

            var reportXmlDoc = new XmlDocument();
            // Wrapping the concatenated fragments in a single report element gives LoadXml the one
            // root element it requires.
            reportXmlDoc.LoadXml($"<report>{activityContent}</report>");

            // Remove report items until description length will be lower than 32768
            using (var stringReader = new StringReader(JiraIntegrationResources.JiraReportXsl))
            using (var xmlReader = XmlReader.Create(stringReader))
            {
                var reportTransform = new XslCompiledTransform();
                reportTransform.Load(xmlReader);
                XsltArgumentList xsltArguments = new XsltArgumentList();
                // The XSL parameter reportVideo is 1 when videos are uploaded and 0 otherwise.
                xsltArguments.AddParam("reportVideo", "",  shouldUploadVideo ? 1 : 0);

                var description = XslTransformationHelpers.ApplyTransformation(reportXmlDoc, reportTransform, xsltArguments);

                var numberDeletedReportItems = 0;
                while (description.Length > JiraNumberOfStringCharactersMax)
                {
                    // Each pass removes the first item element in document order and renders the
                    // text again, so the earliest report items are dropped first.
                    var reportItemToBeRemovedList = reportXmlDoc.SelectNodes("//item");

                    if (reportItemToBeRemovedList != null && reportItemToBeRemovedList.Count > 0)
                    {
                        numberDeletedReportItems++;
                        reportItemToBeRemovedList[0].ParentNode.RemoveChild(reportItemToBeRemovedList[0]);
                        description = XslTransformationHelpers.ApplyTransformation(reportXmlDoc, reportTransform, xsltArguments);
                    }
                    else
                    {
                        // When no item is left and the text is still too long, the whole
                        // description is replaced by this fixed message and the loop ends.
                        description = "Description as report items could not be passed due to settings description of too big length.";
                        NLogReportTarget.GetLogger().Warn(description);
                        break;
                    }                    
                }

                if (numberDeletedReportItems > 0)
                {
                    // Prepends a level-2 heading in Jira wiki markup that gives the count; for
                    // example, three removed items give "h2. NOTE: 3 report items have been
                    // deleted…".
                    description = $"h2. NOTE: {numberDeletedReportItems} report items have been deleted to make Description field shorter than 32768 characters\r\n \r\n{description}";
                }
                
                return description;
            }
        }

        /// <summary>
        /// Image placeholders are always extracted. Video placeholders are extracted only when
        /// video upload is enabled; otherwise they stay in the text.
        /// </summary>
        private static IList<FilePath> FindAttachmentsAndRemovePlaceholders(ref string description, bool shouldUploadVideo)
        {
            var attachments = new List<FilePath>();
            attachments.AddRange(FindFilesAndRemovePlaceholders(ref description, "ImageFile"));
            if (shouldUploadVideo)
            {
                attachments.AddRange(FindFilesAndRemovePlaceholders(ref description, "VideoFile"));
            }

            return attachments;
        }

        private static IList<FilePath> FindFilesAndRemovePlaceholders(ref string description, string delimiterType)
        {
            var attachments = new List<FilePath>();

            var placeholderBegin = "{{{[" + delimiterType + "]";
            var placeholderEnd = "}}}";
            // Lookbehind and lookahead keep the delimiters out of the match, and the lazy group
            // stops at the first closing marker. Because "." does not match a newline, a
            // placeholder split across lines is not found.
            var pattern = string.Format("(?<={0})(.+?)(?={1})",
                Regex.Escape(placeholderBegin),
                Regex.Escape(placeholderEnd));

            var placeholderRegex = new Regex(pattern);

            // The match collection is taken from the string as it was passed in, so reassigning
            // description inside the loop does not change which matches are visited. For
            // "a{{{[ImageFile]img/1.png}}}b", the match "img/1.png" becomes a path under the
            // report directory and the text becomes "ab".
            foreach (Match match in placeholderRegex.Matches(description))
            {
                var filePath = Path.Combine(TestReport.ReportEnvironment.ReportFileDirectory, match.Value);
                attachments.Add(FilePath.FromString(filePath));
                description = description.Replace($"{placeholderBegin}{match}{placeholderEnd}", "");
            }

            return attachments;
        }

        private string CreateJql(Name identifier)
        {
            // The creation template body is turned into a JiraIssue only to read its issue type.
            // The search is then limited to that issue type and the project key.
            var template = JiraIssue.FromResponse(
                Settings.GetTemplate(Settings.UpdateIssueSettings.CreationTemplate).Body);

            return jqlBuilder.SearchItemsContainingText(identifier, template.IssueType, Settings.ProjectKey);
        }

        private JiraIssue CreateNewIssue(Name tag, JiraSettings settings, string description = null, IList<FilePath> attachments = null)
        {
            // This is the template object held by Settings, not a copy. The description and the
            // user ids below are written into it before the issue is built.
            var jiraIssueTemplate = settings.GetTemplate(settings.UpdateIssueSettings.CreationTemplate);

            //Join existing description with the one generated by DB
            if (!string.IsNullOrWhiteSpace(description))
            {
                // Template text that is not blank comes first, separated from the generated report
                // by a blank line.
                if (jiraIssueTemplate.BodyFields.TryGetValue("description", out var descrValue)
                    && descrValue is string originalDescriptionValue && !string.IsNullOrWhiteSpace(originalDescriptionValue))
                {
                    description = originalDescriptionValue + "\r\n\r\n" + description;
                }

                jiraIssueTemplate.AddOrUpdateField("description".ToName(), description);
            }

            //Set reporter and assignee with user id instead of just username to avoid issues where two users have the same username on different Jira Servers
            TryAddUserIdToDataSet(jiraIssueTemplate, "reporter");
            TryAddUserIdToDataSet(jiraIssueTemplate, "assignee");
             
            var issue = JiraIssue.FromResponse(jiraIssueTemplate.Body);

            try
            {
                // Waiting on the tasks with Result and Wait wraps failures in an
                // AggregateException, which is why the handler below also checks InnerException.
                // Attachments are uploaded only after creation, because the upload needs the new
                // issue id.
                issue.Id = api.CreateIssueAsync(issue).Result;
                if (attachments != null && attachments.Count > 0)
                {
                    api.UploadAttachment(issue.Id, attachments).Wait();
                }

                logger.Info($"Created new Jira issue {IssueLink(issue, settings)} linked to test case via description tag '{tag}'.");
                return issue;
            }
            catch (Exception ex)
            {
                // For a web error that carries a response, the server's response body is logged.
                // The exception is then rethrown unchanged in every case.
                if (ex is WebException || ex.InnerException is WebException)
                {
                    var innerWebException = ex as WebException ?? (WebException)ex.InnerException;
                    if (innerWebException.Response != null)
                    {
                        using (var reader = new StreamReader(innerWebException.Response.GetResponseStream()))
                        {
                            var responseMessage = reader.ReadToEnd();
                            logger.Error($"Error creating new Jira issue:\n{innerWebException.Message}\n{responseMessage}");
                        }
                    }
                }

                throw;
            }
        }

        private Opt<JiraIssue> SearchForTag(Name tag)
        {
            var jql = CreateJql(tag);
            logger.Debug("Searching for Jira issue: " + jql);
            // At most 50 results are requested and only the first is used; an empty result becomes
            // an empty Opt.
            return api.SearchIssuesAsync(jql, 50)
                      .Result.FirstOrDefault()
                      .ToOpt();
        }

        /// <summary>
        /// Retrieves account id for the reporter or assignee (if exists) and adds it to the Issue data set. Account ids are required in Jira cloud.
        /// </summary>
        /// <param name="template">User created data set for new Jira issues.</param>
        /// <param name="dataSetName">Difference between reporter and assignee is the name of data set name that should be added with user id.</param>
        private void TryAddUserIdToDataSet(JiraSettings.JiraIssueTemplate template, string dataSetName)
        {
            //For reporter and assignee if there already exists dataset, then try to get the if (Jira cloud) or continue with the existing  
            try
            {
                // Acts only when the field exists as a dictionary with a non-blank string "name".
                // Any exception, including one from Add when the field already has an "id" entry,
                // is swallowed, and the field is left as it was at that point.
                if (template.BodyFields.TryGetValue(dataSetName, out var valueObj))
                {
                    if (valueObj is Dictionary<string, object> fieldData && fieldData.TryGetValue("name", out var userSetName))
                    {
                        if (userSetName is string username && !string.IsNullOrWhiteSpace(username))
                        {
                            JiraModel.JiraUser foundUser = null;
                            string id = string.Empty;
                            IEnumerable<JiraModel.JiraUser> foundUsers = api.GetUsers(username).Result;

                            //Loop through found users and see if only one is available, then select that user
                            if (foundUsers != null)
                            {
                                // A user is chosen when exactly one active user is found. Failing
                                // that, a user is chosen when exactly one active user has the
                                // exact username. Otherwise the id stays empty, for example when
                                // two active users match and neither username is equal.
                                if (foundUsers.Count(u => u.IsActive) == 1)
                                {
                                    foundUser = foundUsers.Single(u => u.IsActive);
                                    id = foundUser.Id;
                                }
                                else if (foundUsers.Count(u => (u.IsActive && u.Username == username)) == 1)
                                {
                                    foundUser = foundUsers.Single(u => (u.IsActive && u.Username == username));
                                    id = foundUser.Id;
                                }
                            }

                            fieldData.Add("id", id);

                            // foundUser is set only together with id, so this branch can replace
                            // the name only when the chosen user has an empty Id and their
                            // username or email matches the configured name.
                            if (string.IsNullOrEmpty(id))
                            {
                                if (foundUser != null && !string.IsNullOrEmpty(foundUser.Name))
                                {
                                    if (foundUser.Username == username || foundUser.Email == username) //Cloud has username, email and names
                                    {
                                        fieldData["name"] = foundUser.Name;
                                    }
                                }
                            }

                            // Writes the same dictionary instance back under the field name.
                            template.AddOrUpdateField(dataSetName.ToName(), fieldData);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Update the issue to properly reflect the current result. This includes appending the given string to the description and
        /// opening or closing the issue appropriately.
        /// </summary>
        /// <param name="issue">The existing Jira issue.</param>
        /// <param name="result">The current test result.</param>
        /// <param name="settings">The Jira integration settings.</param>
        /// <param name="description">The description to add to the issue.</param>
        private void UpdateExistingIssue(JiraIssue issue, NodeStatus result, JiraSettings settings, string description = null, IList<FilePath> attachments = null)
        {
            // Statuses other than Failed and Success leave the issue untouched. A blank
            // description skips the update but still reopens the issue.
            if (result == NodeStatus.Failed)
            {
                // Issue is still present - ensure it is open
                EnsureIssueIsActive(issue, settings);
                if (!string.IsNullOrWhiteSpace(description))
                {
                    UpdateDescription(issue, settings, description, attachments);
                }
            }
            else if (result == NodeStatus.Success)
            {
                // Problem is gone - transition issue to close state
                EnsureIssueIsClosed(issue, settings);
            }
        }

        /// <summary>
        /// Ensures the given Jira issue is closed. If this is not the case, the issue is transitioned to be closed.
        /// </summary>
        /// <param name="issue">The existing Jira issue.</param>
        /// <param name="settings">The Jira integration settings.</param>
        private void EnsureIssueIsClosed(JiraIssue issue, JiraSettings settings)
        {
            // The status is compared with the configured closed state name, which defaults to
            // "Done"; an issue already in that state causes no API call.
            if (issue.Status.Equals(settings.UpdateIssueSettings.ClosedState))
            {
                logger.Debug($"Found already closed issue {IssueLink(issue, settings)}.");
                return;
            }

            // GetTransition throws when Jira offers no transition to the target state, and that
            // exception leaves Execute.
            var transition = GetTransition(issue, settings.UpdateIssueSettings.ClosedState);
            api.TransitionIssueAsync(issue, transition).GetAwaiter().GetResult();

            logger.Info($"Closed existing Jira issue {IssueLink(issue, settings)}.");
        }

        /// <summary>
        /// Ensures the given Jira issue is open. If this is not the case, the issue is transitioned to be opened.
        /// </summary>
        /// <param name="issue">The existing Jira issue.</param>
        /// <param name="settings">The Jira integration settings.</param>
        private void EnsureIssueIsActive(JiraIssue issue, JiraSettings settings)
        {
            // The configured open state name defaults to "Backlog".
            if (issue.Status.Equals(settings.UpdateIssueSettings.OpenState))
            {
                logger.Info($"Found already open Jira issue {IssueLink(issue, settings)}.");
                return;
            }

            var transition = GetTransition(issue, settings.UpdateIssueSettings.OpenState);
            api.TransitionIssueAsync(issue, transition).GetAwaiter().GetResult();

            logger.Info($"Re-opened Jira issue {IssueLink(issue, settings)}.");
        }

        private JiraTransition GetTransition(JiraIssue issue, Name transitionName)
        {
            var transitions = api.GetTransitionsAsync(issue).Result;
            // Each transition's "to" entry is cast to a dictionary, and its "name" is compared
            // with the target status name, not with the transition's own name.
            var transition = transitions
                .FirstOrDefault(t => ((Dictionary<string, object>)t.Data["to"])["name"]
                                         .Equals(transitionName.Value));

            if (transition == null)
            {
                logger.Info($"Cannot set Jira issue {issue.Id} to status {transitionName.Value}.");
                throw new InvalidOperationException(
                    $"Did not find transition '{transitionName}' in transition list '{transitions.ToSetString()}'.");
            }

            return transition;
        }

        /// <summary>
        /// Updates the description of the provided <paramref name="issue"/> and uploads the given <paramref name="attachments"/> into the Jira.
        /// </summary>
        /// <param name="issue">The issue.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="description">The description.</param>
        /// <param name="attachments">The attachments.</param>
        private void UpdateDescription(JiraIssue issue, JiraSettings settings, string description, IList<FilePath> attachments = null)
        {
            // Same joining rule as for new issues: template description text first, then a blank
            // line, then the report.
            var template = settings.GetTemplate(settings.UpdateIssueSettings.CreationTemplate);
            //Join existing description with the one generated by DB
            if (template.BodyFields.TryGetValue("description", out var descriptionValue))
            {
                if (descriptionValue is string originalDescriptionValue && !string.IsNullOrWhiteSpace(originalDescriptionValue))
                {
                    description = originalDescriptionValue + "\r\n\r\n" + description;
                }
            }

            // The request carries only fields.description, set to the combined text, so no other
            // field of the issue is sent.
            Dictionary<string, object> newData = new Dictionary<string, object>
                {
                    {
                        "fields",
                        new Dictionary<string, object>
                        {
                            { "description", description }
                        }
                    }
                };

            api.UpdateIssueAsync(issue.Id, newData).Wait();

            if (attachments != null
                && attachments.Count > 0)
            {
                // Attachments are uploaded only after the description update has completed.
                api.UploadAttachment(issue.Id, attachments).Wait();
            }
        }
    }
}
