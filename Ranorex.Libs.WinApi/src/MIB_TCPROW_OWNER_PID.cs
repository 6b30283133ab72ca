/*
 * Mirrors one IPv4 TCP table row with its owning process id, in native field order, and adds
 * properties that turn raw fields into port numbers, a dotted address and a process name.
 * GetExtendedTcpTable fills arrays of these rows, and TryDeleteTcpEntry marshals one back after
 * setting its state.
 */
namespace Ranorex.Libs.WinApi
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    public struct MIB_TCPROW_OWNER_PID
    {
        public MIB_TCP_STATE state;
        /// <summary>
        /// TCP local IPv4 address
        /// </summary>
        public uint localAddr;
        /// <summary>
        /// Each port takes four bytes, but only the first two are used, high byte first:
        /// localPort1=0x1F and localPort2=0x90 give ToUInt16([0x90,0x1F]) = 0x1F90 = 8080 on a
        /// little-endian host.
        /// </summary>
        public byte localPort1;
        public byte localPort2;
        public byte localPort3;
        public byte localPort4;

        /// <summary>
        /// TCP remote IPv4 address
        /// </summary>
        public uint remoteAddr;
        public byte remotePort1;
        public byte remotePort2;
        public byte remotePort3;
        public byte remotePort4;

        public int owningPid;

        /// <summary>
        /// TCP local port
        /// </summary>
        public ushort LocalPort => BitConverter
                                       .ToUInt16(new[] { localPort2, localPort1 },
                                                 0);

        /// <summary>
        /// TCP remote port
        /// </summary>
        public ushort RemotePort => BitConverter
                                        .ToUInt16(new[] { remotePort2, remotePort1 },
                                                  0);

        /// <summary>
        /// TCP remote IPv4 address
        /// </summary>
        public string RemoteAddresse => IPIntToString(remoteAddr);

        /// <summary>
        /// The process name associated with the TCP connection
        /// </summary>
        public string ProcessName
        {
            get
            {
                try
                {
                    // Any lookup failure, such as the process having exited, yields null instead
                    // of an exception.
                    return Process.GetProcessById(owningPid)
                                  .ProcessName;
                }
                catch
                {
                    return null;
                }
            }
        }

        private static string IPIntToString(uint IP)
        {
            var bytes = BitConverter.GetBytes(IP);
            // Bytes print in memory order, so on a little-endian host the first octet of the
            // network-order address comes first.
            return bytes[0] + "." + bytes[1] + "." + bytes[2] + "."
                   + bytes[3];
        }
    }
}
