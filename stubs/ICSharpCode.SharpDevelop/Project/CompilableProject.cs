// Stand-in of the IDE framework's compilable project (ICSharpCode.SharpDevelop, not served): a C# or VB project of the solution, with the
// arguments its program starts with and its target platform.
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class CompilableProject : MSBuildBasedProject
    {
        public CompilableProject(Solution parentSolution, string fileName, string name) : base(parentSolution, fileName, name)
        {
        }

        /// <summary>The arguments the project's program is started with (the StartArguments property).</summary>
        public string AdditionalArguments
        {
            get => GetProperty("StartArguments") ?? string.Empty;
            set => SetProperty("StartArguments", value);
        }

        public bool RunAs32BitProcess()
        {
            var target = GetProperty("PlatformTarget");
            return string.Equals(target, "x86", StringComparison.OrdinalIgnoreCase)
                || (string.Equals(target, "AnyCPU", StringComparison.OrdinalIgnoreCase) && string.Equals(GetProperty("Prefer32Bit"), "true", StringComparison.OrdinalIgnoreCase));
        }
    }
}
