/*
 * Builds a JQL query that finds work items of one project containing a given text. It fetches the
 * project's field metadata for the issue type and Jira's auto-complete field data, then matches
 * each string field to its auto-complete entry. It joins one clause per searchable field with OR,
 * preferring the ~ operator and falling back to =.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;

namespace Ranorex.Integrations.Jira.Tasks
{
internal sealed class JqlBuilder : IJqlBuilder
{
	#region Fields

	private readonly IJiraApi api;
	#endregion

	#region Constructor & Destructor

	public JqlBuilder(IJiraApi api)
	{
		this.api = api.CheckNotNull(nameof(api));
	}
	#endregion

	#region Methods

	public string SearchItemsContainingText(Name text, Name issueType, Name projectKey)
	{
		issueType.CheckNotNull(nameof(issueType));
		projectKey.CheckNotNull(nameof(projectKey));
		text.CheckNotNull(nameof(text));

		// Both calls block until the API returns.
		var metadata = api.GetMetadataAsync(projectKey, issueType).Result;
		var autoCompleteData = api.GetAutoCompleteDataAsync().Result;

		// Only the following field operators are supported:
		// '=', '!=', '>', '<', '>=', '<=', '~', '!~', 'is', 'is not'
		// -> currently using field~"search text"
		//
		// As far as documented all atomic work item types have similar fields, so we assume that
		// searching for all fields ending with '~""' should work on all work item types.

		FieldAutoCompleteData GetAutoCompleteDataForField(MetadataField s)
		{
			var dispName = s.DisplayName.Value;
			var name = s.Name.Value;

			// An entry matches by display name, by display name in double quotes, or by field
			// name, ignoring case. The first match wins, and null means no entry.
			return autoCompleteData.FirstOrDefault(
				fd => (
					string.Equals(fd.Name.Value, dispName, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(fd.Name.Value, "\"" + dispName + "\"", StringComparison.OrdinalIgnoreCase) ||
					string.Equals(fd.Name.Value, name, StringComparison.OrdinalIgnoreCase)));
		}

		string FieldSearchName(FieldAutoCompleteData fieldAutoCompleteData)
		{
			return fieldAutoCompleteData.Name.Value;
		}

		bool FieldIsSearchable(FieldAutoCompleteData fieldAutoCompleteData, string operatorString)
		{
			if (fieldAutoCompleteData == null)
			{
				return false;
			}

			return fieldAutoCompleteData.Searchable && fieldAutoCompleteData.Operators.Any(op => op == operatorString);
		}

		var searchNames = new List<string>();
		// Backslashes are escaped before quotes so that the backslash added for a quote is not
		// doubled again. For example, a\b becomes a\\b and say "hi" becomes say \"hi\".
		var searchText = (text.Value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");

		foreach (var field in metadata.Fields)
		{
			// Only fields of type string take part; other fields get no clause.
			if (field.TypeName.Value != "string")
			{
				continue;
			}

			var acd = GetAutoCompleteDataForField(field);

			if (FieldIsSearchable(acd, "~"))
			{
				searchNames.Add(FieldSearchName(acd) + "~\"" + searchText + "\"");
			}
			else if (FieldIsSearchable(acd, "="))
			{
				searchNames.Add(FieldSearchName(acd) + "=\"" + searchText + "\"");
			}
		}

		if (searchNames.Count <= 0)
		{
			// Thrown when no string field supports ~ or =, so an empty OR group is never produced.
			throw new InvalidOperationException($"No searchable fields found for work item type '{issueType}'. " +
							    "Jira settings may be outdated or corrupted.");
		}

		// For example, the fields summary and description with the text foo give project=KEY AND
		// (summary~"foo" OR description~"foo"). The project key is inserted unquoted.
		return $"project={projectKey} AND ({string.Join(" OR ", searchNames)})";
	}
	#endregion
}
}
