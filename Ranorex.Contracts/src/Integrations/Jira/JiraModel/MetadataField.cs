/*
 * Describes one field of an issue type: its key as a Name, plus the raw definition dictionary.
 * Getters read the display name, required flag and schema type details from that dictionary. Each
 * getter falls back to a placeholder name or false when a key is missing or a value has another
 * type.
 */
using System;
using System.Collections.Generic;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Contracts.Integrations.Jira.JiraModel
{
    internal class MetadataField
    {
        public MetadataField(Name name, Dictionary<string, object> data)
        {
            // The key comes from the enclosing "fields" dictionary, not from Data. It therefore
            // stays available even when Data lacks "name".
            this.Name = name.CheckNotNull(nameof(name));
            this.Data = data.CheckNotNull(nameof(data));
        }

        public Dictionary<string, object> Data { get; }

        public Name DisplayName
        {
            get
            {
                try
                {
                    return new Name((string)Data["name"]);
                }
                catch (Exception)
                {
                    return new Name("Display name not available");
                }
            }
        }

        public Name Name { get; }

        public bool Required
        {
            get
            {
                try
                {
                    // A missing key or a non-boolean value yields false.
                    return (bool)Data["required"];
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public Name TypeName
        {
            get
            {
                try
                {
                    return new Name((string)(((Dictionary<string, object>)Data["schema"])["type"]));
                }
                catch (Exception)
                {
                    return new Name("Type name not available");
                }
            }
        }

        public Name SubTypeName
        {
            get
            {
                try
                {
                    // Reads schema "items". A field whose schema has no "items" gives the
                    // placeholder.
                    return new Name((string)(((Dictionary<string, object>)Data["schema"])["items"]));
                }
                catch (Exception)
                {
                    return new Name("Subtype name not available");
                }
            }
        }

        public Name DisplayType
        {
            get
            {
                try
                {
                    Dictionary<string, object> schema = (Dictionary<string, object>)Data["schema"];

                    // Combines both schema parts when "items" exists. For example, type "array"
                    // with items "string" gives "array of string"; otherwise the result is the
                    // bare type.
                    return schema.ContainsKey("items")
                        ? new Name((string)schema["type"] + " of " + (string)schema["items"])
                        : new Name((string)schema["type"]);
                }
                catch (Exception)
                {
                    return new Name("Type name not available");
                }
            }
        }
    }
}
