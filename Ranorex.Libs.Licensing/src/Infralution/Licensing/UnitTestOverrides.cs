/*
 * Holds one settable host name, null until assigned, shared process-wide.
 */
namespace Infralution.Licensing
{
    internal static class UnitTestOverrides
    {
        public static string HostName { get; set; }
    }
}
