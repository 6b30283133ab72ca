// Stand-in for the video server SDK's system actions (not served); codes as the customer library subscribes them.
using System;
using System.Collections.Generic;

namespace ALVEZO.Gng.Actions.System
{
    public class CustomAction : GngAction
    {
        public CustomAction() { ActionCode = 1008; ActionName = "CustomAction"; }

        public long Int { get; set; }

        public string String { get; set; }

        protected override IEnumerable<string> Arguments() { return new[] { Int.ToString(), "\"" + String + "\"" }; }

        protected override void SetArguments(IList<string> arguments)
        {
            if (arguments.Count > 0) Int = Convert.ToInt64(arguments[0]);
            if (arguments.Count > 1) String = arguments[1];
        }
    }

    public class UserLogin : GngAction
    {
        public UserLogin() { ActionCode = 1003; ActionName = "UserLogin"; }

        public string User1 { get; set; }

        public int ClientType { get; set; }

        protected override IEnumerable<string> Arguments() { return new[] { "\"" + User1 + "\"", ClientType.ToString() }; }

        protected override void SetArguments(IList<string> arguments)
        {
            if (arguments.Count > 0) User1 = arguments[0];
            if (arguments.Count > 1) ClientType = Convert.ToInt32(arguments[1]);
        }
    }

    public class DatabaseRecordingInfoTotal : GngAction
    {
        public DatabaseRecordingInfoTotal() { ActionCode = 1260; ActionName = "DatabaseRecordingInfoTotal"; }

        public double VideoSamplesPerSecond { get; set; }
        public double VideoMBPerSecond { get; set; }
        public double AudioSamplesPerSecond { get; set; }
        public double AudioMBPerSecond { get; set; }
        public long TotalCapacity { get; set; }
        public long FreeCapacity { get; set; }
        public long AllocatedCapacity { get; set; }
        public DateTime OldestItem { get; set; }
        public double RecordingDepth { get; set; }
        public long EstimatedRequiredCapacity { get; set; }
    }

    public enum ClientType
    {
        Unknown = 0,
        Viewer = 1
    }

    public enum ClientTypeFlags
    {
        ctf_Ignore = 0,
        ctf_AX_BaseServiceClient = 1,
        ctf_VmServiceClient = 2,
        ctf_WebGateway = 4,
        ctf_PLCSimulator = 8,
        ctf_HlpServiceClient = 16,
        ctf_SCViewer_Interface = 32
    }

    public class SystemSettingsChanged : EventArgs
    {
        public bool hasSetupChanged { get; set; }

        public bool SetupChanged { get; set; }
    }
}

namespace ALVEZO.Gng.Actions.ViewerNotification
{
    public class ViewerConnected : GngAction
    {
        public ViewerConnected() { ActionCode = 1203; ActionName = "ViewerConnected"; }
    }
}
