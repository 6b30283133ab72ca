/*
 * Connection states of TCP table rows, as numbered by the native API.
 */
namespace Ranorex.Libs.WinApi
{
    public enum MIB_TCP_STATE
    {
        MIB_TCP_STATE_ESTABLISHED = 5,
        MIB_TCP_STATE_DELETE_TCB = 12
    }
}
