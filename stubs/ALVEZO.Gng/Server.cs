// Stand-in for the video server SDK's server connection (not served). There is no server here: Connect reports that
// the server cannot be reached, and the server's setup (registry) is an in-memory node tree.
using System;
using System.Collections.Generic;
using ALVEZO.Gng.PLC;

namespace ALVEZO.Gng.Wrapper.DBI
{
    public enum GngServerConnectResult
    {
        GSCCONN_CONNECTED,
        GSCCONN_SERVERNOTFOUND
    }

    public class GngServerConnectParams : IDisposable
    {
        public GngServerConnectParams(string address, string user, string password)
        {
            Address = address;
            User = user;
            Password = password;
        }

        public string Address { get; }
        public string User { get; }
        public string Password { get; }
        public string ClientType { get; set; }

        public void Dispose() { }
    }

    public class GngServerConnectProgressEventArgs : EventArgs
    {
        public bool DoCancel { get; set; }
    }

    public delegate void GngServerConnectProgressEventHandler(object sender, GngServerConnectProgressEventArgs e);

    public class GngDateTimeInfo
    {
        public DateTime ServerTime { get; set; }
    }

    public static class DBIHelperFunctions
    {
        /// <summary>The password in the form the connect parameters take (Base64 of its UTF-8 bytes here).</summary>
        public static string EncodePassword(string password)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(password ?? string.Empty));
        }
    }

    public enum GngDbeRingBufferStatisticsMode { Default }

    public class GngDbeRingBufferStatistics
    {
    }

    public enum GngDbeFileOperation { GetVolumeInfo, CreateDatabaseDirectory }

    public enum GngDbeFileOperationResultCode { Ok, Failed }

    public class GngDbeFileOperationResult
    {
        public GngDbeFileOperationResultCode Result { get; set; } = GngDbeFileOperationResultCode.Failed;
    }

    public class GngServerVolumeInfo
    {
        public string VolumeMountPoints { get; set; }
        public bool IsSystemVolume { get; set; }
        public long DatabaseSerialNo { get; set; }
        public double DriveFree { get; set; }
    }

    public class GngServerBase : IDisposable
    {
        public bool IsConnected { get; protected set; }

        public void Disconnect(int timeout) { IsConnected = false; }

        public void Dispose() { IsConnected = false; }
    }

    public class GngServer : GngServerBase
    {
        private readonly string name;
        private GngServerConnectParams connectParams;

        public GngServer(string name) { this.name = name; }

        public event GngServerConnectProgressEventHandler ConnectProgress;

        public void SetConnectParams(GngServerConnectParams connectParams) { this.connectParams = connectParams; }

        /// <summary>No server can be reached from here: the attempt ends at once with "server not found".</summary>
        public GngServerConnectResult Connect()
        {
            var progress = new GngServerConnectProgressEventArgs();
            ConnectProgress?.Invoke(this, progress);
            IsConnected = false;
            return GngServerConnectResult.GSCCONN_SERVERNOTFOUND;
        }

        public GngPLCWrapper CreatePLC() { return IsConnected ? new GngPLCWrapper() : null; }

        public GngRegistry CreateRegistry() { return new GngRegistry(); }

        public GngDateTimeInfo GetDateTimeInfo() { return IsConnected ? new GngDateTimeInfo { ServerTime = DateTime.Now } : null; }

        public void GetRingBufferStatistics(out long segmentSize, out long segmentCount, out long count, out DateTimeOffset dateTime,
            out List<GngDbeRingBufferStatistics> statistics, GngDbeRingBufferStatisticsMode mode)
        {
            segmentSize = 0;
            segmentCount = 0;
            count = 0;
            dateTime = DateTimeOffset.Now;
            statistics = new List<GngDbeRingBufferStatistics>();
        }

        public void DbeFileOperation(out GngDbeFileOperationResult result, out List<GngServerVolumeInfo> volumes, GngDbeFileOperation operation,
            params object[] arguments)
        {
            result = new GngDbeFileOperationResult();
            volumes = new List<GngServerVolumeInfo>();
        }
    }
}
