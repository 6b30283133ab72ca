/*
 * Wraps a project metadata response and reads from its first project the project key and the field
 * definitions of an issue type. Each field entry becomes a MetadataField. Every reader catches any
 * failure of the nested casts and lookups, and returns a placeholder name or an empty list
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira.JiraModel
{
    internal class Metadata
    {
        public IDictionary<string, object> Data { get; }

        public Name ProjectName
        {
            get
            {
                try
                {
                    // Reads the "key", not the name, of the first entry in "projects". An empty
                    // projects array throws and gives the placeholder.
                    return new Name(((Dictionary<string, object>)((object[])Data["projects"])[0])["key"].ToString());
                }
                catch (Exception)
                {
                    return new Name("Project name not available");
                }
            }
        }

        public IEnumerable<MetadataField> Fields
        {
            get
            {
                try
                {
                    // Follows the path projects[0].issuetypes[0].fields, so only the first issue
                    // type of the first project is used.
                    return ((Dictionary<string, object>)((Dictionary<string, object>)((object[])((Dictionary<string, object>)((object[])Data["projects"])[0])["issuetypes"])[0])["fields"])
                        .Select(entry => new MetadataField(new Name(entry.Key), (Dictionary<string, object>)entry.Value));
                }
                catch (Exception)
                {
                    return new List<MetadataField>();
                }
            }
        }

        public IEnumerable<MetadataField> GetFields(Name issueType)
        {
            try
            {
                // Picks the first issue type whose "name" equals issueType.Value exactly. With no
                // match, First throws and an empty list is returned.
                return ((Dictionary<string, object>)((object[])((Dictionary<string, object>)((object[])Data["projects"])[0])["issuetypes"])
                    .Cast<Dictionary<string, object>>()
                    .First(it =>
                        it.TryGetValue("name", out var name) &&
                        name is string stringName &&
                        stringName == issueType.Value
                    )["fields"])
                    .Select(entry => new MetadataField(new Name(entry.Key), (Dictionary<string, object>)entry.Value));
            }
            catch (Exception)
            {
                return new List<MetadataField>();
            }
        }

        public Metadata(IDictionary<string, object> data)
        {
            this.Data = data.CheckNotNull(nameof(data));
        }

        public static Metadata FromResponse(IDictionary<string, object> data)
        {
            return new Metadata(data);
        }
    }
}
