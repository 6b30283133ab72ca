/*
 * Pairs a selector kind with its text; the text starts empty rather than null.
 */
namespace Ranorex.Core.Path
{
    public class SelectorMetadata
    {
        public SelectorType Type { get; set; }

        public string SelectorValue { get; set; } = string.Empty;
    }
}
