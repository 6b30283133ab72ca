// Stand-in for Nett's TOML value types (Nett is not served): only the string and integer values
// that custom conversions use.
namespace Nett
{
    public abstract class TomlObject
    {
    }
}
