/*
 * Table kinds for GetExtendedTcpTable; each row carries its owning process id.
 */
namespace Ranorex.Libs.WinApi
{
    public enum TCP_TABLE_CLASS
    {
        TCP_TABLE_OWNER_PID_LISTENER = 3,
        TCP_TABLE_OWNER_PID_CONNECTIONS = 4,
        TCP_TABLE_OWNER_PID_ALL = 5
    }
}
