/*
 * Reads TestRail field definitions and their configs as returned by the REST API, and turns
 * nullable integers into typed TestRail ids. A project's config lookup prefers a global config and
 * falls back to one that lists the project's id. The required flag and the default value are read
 * from a config's Options dictionary by key. The id helpers pass null through as null, so absent
 * ids in API data stay absent instead of throwing.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
using System;
using System.Linq;

namespace Ranorex.Integrations.TestRail.Core.Extensions
{
    /// <summary>
    /// Extensions for native TestRail api types.
    /// </summary>
    internal static class NativeApiTypeExtensions
    {
        /// <summary>
        /// Gets the global config for a <see cref="RestApi.FieldDefinition"/> if it exists.
        /// </summary>
        public static Opt<RestApi.FieldDefinitionConfig> GetGlobalConfig(this RestApi.FieldDefinition fi)
        {
            // The first config whose context is flagged global wins; a null Is_global counts as
            // not global, and with no match FirstOrDefault yields null before it is wrapped.
            return fi.Configs.FirstOrDefault(c => c.Context.Is_global ?? false).ToOpt();
        }

        /// <summary>
        /// Gets any config for the passed TestRail project if it exists.
        /// </summary>
        public static Opt<RestApi.FieldDefinitionConfig> GetConfigForProject(this RestApi.FieldDefinition fi, TestRailProject project)
        {
            // A global config takes precedence even when a project-specific config also lists this
            // project.
            var globalConfig = fi.GetGlobalConfig();

            if (!globalConfig.HasValue)
            {
                // Only used when no global config exists: the first config whose Project_ids
                // contains this project's id; project.Id must be set, since its Value is read.
                var tailoredConfig = fi.Configs
                    .FirstOrDefault(c => c.Context.Project_ids != null && c.Context.Project_ids.Contains(project.Id.Value));

                if (tailoredConfig != null)
                {
                    globalConfig = tailoredConfig.ToOpt();
                }
            }
            // Result is the global config, else the project-specific one, else the empty result
            // from GetGlobalConfig.
            return globalConfig;
        }

        public static bool IsActive(this RestApi.FieldDefinition fi)
        {
            // A null Is_active is treated as inactive.
            return fi.Is_active ?? false;
        }

        public static bool IsGlobal(this RestApi.FieldDefinition fi)
        {
            // A field counts as global exactly when one of its configs is flagged global.
            return fi.GetGlobalConfig().HasValue;
        }

        public static bool IsForTemplate(this RestApi.FieldDefinition fi, TestRailTestCaseTemplate template)
        {
            // Include_all matches every template; otherwise the template's enum value is looked
            // up, e.g. a template cast to 2 matches when Template_ids contains 2.
            return (fi.Include_all ?? false) || (fi.Template_ids != null && fi.Template_ids.Contains((int)template));
        }

        /// <summary>
        /// Determines if a field is mandatory.
        /// </summary>
        public static bool IsRequired(this RestApi.FieldDefinitionConfig config)
        {
            object valueRaw = null;
            // The && short-circuit skips ToString when Options is null or the key is missing,
            // which gives false; the case-insensitive compare accepts true, "True" or "TRUE".
            return (config.Options?.TryGetValue("is_required", out valueRaw) ?? false)
                && valueRaw.ToString().ToLowerInvariant() == "true";
        }

        /// <summary>
        /// Gets the default value for a field, if any.
        /// </summary>
        public static Opt<object> GetDefaultValue(this RestApi.FieldDefinitionConfig config)
        {
            object value = null;
            // With no Options or no default_value key, value stays null and is wrapped as the
            // result.
            config.Options?.TryGetValue("default_value", out value);
            return value.ToOpt();
        }
    }

    /// <summary>
    /// Each TryTo method maps null to null and otherwise wraps the int in the matching typed id,
    /// e.g. 5 becomes a TestRailSuiteId holding 5.
    /// </summary>
    internal static class NullableIntExtensions
    {
        public static TestRailCaseId TryToTestRailCaseId(this int? id)
        {
            return id == null ? null : new TestRailCaseId((int)id);
        }

        public static TestRailProjectId TryToTestRailProjectId(this int? id)
        {
            return id == null ? null : new TestRailProjectId((int)id);
        }

        public static TestRailSectionId TryToTestRailSectionId(this int? id)
        {
            return id == null ? null : new TestRailSectionId((int)id);
        }

        public static TestRailSuiteId TryToTestRailSuiteId(this int? id)
        {
            return id == null ? null : new TestRailSuiteId((int)id);
        }
        public static TestRailPlanId TryToTestRailPlanId(this int? id)
        {
            return id == null ? null : new TestRailPlanId((int)id);
        }
        public static TestRailRunId TryToTestRailRunId(this int? id)
        {
            return id == null ? null : new TestRailRunId((int)id);
        }

        /// <summary>
        /// The fallback def is used only when value is null.
        /// </summary>
        public static TestRailId ValueOrDefault(this TestRailId value, TestRailId def)
        {
            return value ?? def;
        }
    }
}
