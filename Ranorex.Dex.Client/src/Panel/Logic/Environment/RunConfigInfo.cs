/*
 * Names a run configuration. Equality and hashing use Name alone, so two entries with the same
 * name but different IsDefault flags count as equal.
 */
using System;
using Newtonsoft.Json;
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public sealed class RunConfigInfo
    {
        public string Name { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// Wraps a bare name as a non-default run configuration.
        /// </summary>
        public static RunConfigInfo FromString(string name)
        {
            return new RunConfigInfo()
            {
                Name = name,
                IsDefault = false
            };
        }

        public override bool Equals(object obj)
        {
            return obj is RunConfigInfo other && other.Name.Equals(Name);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
