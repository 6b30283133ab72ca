// Stand-in for Nett's TomlString (Nett is not served): a TOML string value.
namespace Nett
{
    public sealed class TomlString : TomlObject
    {
        public TomlString(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
