/*
 * Public description of an external merge tool: configuration name, file path, handled file
 * extensions and a parameter template.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.MergeTools
{
    public interface IMergeTool
    {
        string ConfigName { get; }

        AbsoluteFilePath Path { get; }

        IEnumerable<string> SupportedExtensions { get; }

        IReadOnlyDictionary<string, string> ParamsTemplate { get; }
    }
}
