/*
 * Holds a shared, read-only list of two TestRail case field system names.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    internal static class FieldConfig
    {
        public static readonly IEnumerable<String> TestRailCaseFieldNamesInUse = new List<String> { "custom_steps", "custom_automation_type" };
    }
}
