// Stand-in for Nett's TomlInt (Nett is not served): a TOML integer value.
namespace Nett
{
    public sealed class TomlInt : TomlObject
    {
        public TomlInt(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }
}
