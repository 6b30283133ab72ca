/*
 * Gives enum values readable, localized names and wraps each ConflictResolution value as a
 * UserResolution that can be offered as a choice. GetDisplayName uses the enum value's name as a
 * resource key in the given localization type and falls back to the raw name. GetStrategies makes
 * one UserResolution for each value that EnumEx.Values yields. Each UserResolution takes its Name
 * from ResolutionLocalization and is equal to another only when both hold the same Resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Ranorex.Common.Data;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Tools.Resources;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    public static class MagicMergerEnumExtensions
    {
        public static string GetDisplayName(this Enum e, Type localizationType)
        {
            // A new ResourceManager is built on every call, with the enum member name as the key.
            string name = (new ResourceManager(localizationType)).GetString(e.ToString());
            // A missing, empty or whitespace-only resource falls back to the plain member name.
            if (!string.IsNullOrWhiteSpace(name))
                return name;
            return e.ToString();
        }

        public static List<UserResolution> GetStrategies()
        {
            return (from v in EnumEx.Values<ConflictResolution>() select new UserResolution(v)).ToList<UserResolution>();
        }
    }

    public class UserResolution
    {
        public UserResolution(ConflictResolution resolution)
        {
            Resolution = resolution;
        }

        public ConflictResolution Resolution { get; }

        public string Name => Resolution.GetDisplayName(typeof (ResolutionLocalization));

        public override bool Equals(object obj)
        {
            UserResolution other = obj as UserResolution;

            // If obj is not a UserResolution, other is null and the comparison against the null
            // result is false.
            return Resolution == other?.Resolution;
        }

        public override int GetHashCode()
        {
            return Ranorex.Common.Data.HashHelper.HashCode(GetType(), Resolution);
        }
    }
}
