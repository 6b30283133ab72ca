// Stands in for System.Windows.Forms.Keys where the Windows desktop runtime is absent (net10.0 builds run on Linux).
namespace System.Windows.Forms
{
    [Flags]
    public enum Keys
    {
        None = 0
    }
}
