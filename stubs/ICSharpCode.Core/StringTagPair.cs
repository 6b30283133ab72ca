// Stand-in of the IDE host's string tag pair (ICSharpCode.Core, not served): a ${Tag} name and the value the string
// parser puts in its place.
namespace ICSharpCode.Core
{
    public sealed class StringTagPair
    {
        public StringTagPair(string tag, string value)
        {
            Tag = tag;
            Value = value;
        }

        public string Tag { get; }

        public string Value { get; }
    }
}
