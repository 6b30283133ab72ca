// Stand-in for the video server SDK's setup registry (not served): the setup is a tree of nodes with named values,
// kept in memory; a setup file is XML (an element per node, an attribute per value). The macros the customer library
// calls read and write the nodes below "MediaChannels", "Events", "TimeRanges", "HardwareModules", "Users" and
// "GTectFailover".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ALVEZO.Gng.Wrapper.DBI
{
    public enum GngRegistryMacroResult
    {
        MACRO_SUCCESS = 0,
        Ok = 0,
        MACRO_NOTFOUND = 1
    }

    public class GngRegistryReadRequest
    {
        public GngRegistryReadRequest(string path, int depth) { Path = path; Depth = depth; }

        public string Path { get; }
        public int Depth { get; }
    }

    public class GngRegistryWriteRequest
    {
        public GngRegistryWriteRequest(string path, int depth) { Path = path; Depth = depth; }

        public string Path { get; }
        public int Depth { get; }
    }

    public class GngEventSettings
    {
        public bool Active { get; set; }
        public long EventTypeID { get; set; }
    }

    public enum GngMediaTaskMode { Disabled, Enabled }

    public class GngMediaTaskSettings
    {
        public long FrameDistanceInMilliseconds { get; set; }
    }

    public class GngMediaTask
    {
        public GngMediaTaskMode MediaTaskMode { get; set; }
        public GngMediaTaskSettings DefaultTask { get; set; } = new GngMediaTaskSettings();
    }

    public class GngRegNode
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<GngRegNode> subNodes = new List<GngRegNode>();

        public GngRegNode(string name) { Name = name; Id = Guid.NewGuid(); }

        public string Name { get; }
        public Guid Id { get; set; }
        public IEnumerable<GngRegNode> SubNodes => subNodes;

        public GngRegNode FindSubNode(string name)
        {
            return subNodes.FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public GngRegNode GetSubNode(string name, bool create)
        {
            var node = FindSubNode(name);
            if (node == null && create)
                subNodes.Add(node = new GngRegNode(name));
            return node;
        }

        public bool ValueExists(string name) { return values.ContainsKey(name); }

        public string ReadString(string name)
        {
            string value;
            if (!values.TryGetValue(name, out value)) throw new KeyNotFoundException(name);
            return value;
        }

        public void WriteString(string name, string value) { values[name] = value; }
        public void WriteBool(string name, bool value) { values[name] = value ? "1" : "0"; }
        public void WriteInt32(string name, int value) { values[name] = value.ToString(CultureInfo.InvariantCulture); }

        internal long ReadLong(string name) { return ValueExists(name) ? Convert.ToInt64(values[name], CultureInfo.InvariantCulture) : 0; }
        internal bool ReadBool(string name) { return ValueExists(name) && values[name] != "0" && !string.Equals(values[name], "false", StringComparison.OrdinalIgnoreCase); }
        internal string ReadText(string name) { return ValueExists(name) ? values[name] : string.Empty; }

        public string AsGscXML() { return ToXml().ToString(); }

        internal XElement ToXml()
        {
            var element = new XElement(XmlConvert.EncodeLocalName(Name), new XAttribute("id", Id));
            foreach (var value in values) element.Add(new XAttribute(XmlConvert.EncodeLocalName(value.Key), value.Value));
            foreach (var node in subNodes) element.Add(node.ToXml());
            return element;
        }

        internal static GngRegNode FromXml(XElement element, ref long commentCount)
        {
            var node = new GngRegNode(XmlConvert.DecodeName(element.Name.LocalName));
            foreach (var attribute in element.Attributes())
            {
                if (attribute.Name == "id") node.Id = Guid.Parse(attribute.Value);
                else node.values[XmlConvert.DecodeName(attribute.Name.LocalName)] = attribute.Value;
            }
            commentCount += element.Nodes().OfType<XComment>().Count();
            foreach (var child in element.Elements()) node.subNodes.Add(FromXml(child, ref commentCount));
            return node;
        }

        internal IEnumerable<GngRegNode> All() { return new[] { this }.Concat(subNodes.SelectMany(n => n.All())); }
    }

    public class GngRegistry : IDisposable
    {
        private GngRegNode root = new GngRegNode("root");

        private IEnumerable<GngRegNode> Items(string folder) { return root.GetSubNode(folder, true).SubNodes; }

        private static List<Guid> Ids(IEnumerable<GngRegNode> nodes) { return nodes.Select(n => n.Id).ToList(); }

        private GngRegistryMacroResult Found(GngRegNode node) { return node == null ? GngRegistryMacroResult.MACRO_NOTFOUND : GngRegistryMacroResult.MACRO_SUCCESS; }

        public void ReadNodes(GngRegistryReadRequest[] requests) { }

        public void WriteNodes(GngRegistryWriteRequest[] requests, bool createBackup) { }

        public void WriteSetup(bool saveToRegistry, bool saveToRemoteGscClientsSettings, bool saveToRemoteLsrMidSettings, bool restartServer) { }

        public void LoadFile(string fileName, out long commentNodeCount)
        {
            commentNodeCount = 0;
            root = GngRegNode.FromXml(XDocument.Load(fileName).Root, ref commentNodeCount);
        }

        public GngRegNode FindNode(Guid id) { return root.All().FirstOrDefault(n => n.Id == id); }

        public GngRegistryMacroResult GetUserAccount(string userName, out Guid account)
        {
            var node = Items("Users").FirstOrDefault(n => string.Equals(n.Name, userName, StringComparison.OrdinalIgnoreCase));
            account = node?.Id ?? Guid.Empty;
            return Found(node);
        }

        public GngRegistryMacroResult GetMediaChannels(out ArrayList mediaChannels)
        {
            mediaChannels = new ArrayList(Ids(Items("MediaChannels")));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult GetMediaChannels(out List<Guid> mediaChannels)
        {
            mediaChannels = Ids(Items("MediaChannels"));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult GetMediaChannelSettings(Guid mediaChannel, out long globalNumber, out long id, out bool clientAccess,
            out string name, out string description)
        {
            var node = FindNode(mediaChannel);
            globalNumber = node?.ReadLong("GlobalNumber") ?? 0;
            id = node?.ReadLong("ID") ?? 0;
            clientAccess = node != null && (!node.ValueExists("ClientAccess") || node.ReadBool("ClientAccess"));
            name = node?.ReadText("Name");
            description = node?.ReadText("Description");
            return Found(node);
        }

        public GngRegistryMacroResult GetBlockedMediaChannelSettings(Guid userAccount, Guid mediaChannel, out bool audio, out bool database,
            out bool live, out bool telecontrol, out bool motionPrivacy, out bool clientPrivacyZones)
        {
            var node = FindNode(userAccount)?.FindSubNode(mediaChannel.ToString());
            audio = node != null && node.ReadBool("BlockAudio");
            database = node != null && node.ReadBool("BlockDatabase");
            live = node != null && node.ReadBool("BlockLive");
            telecontrol = node != null && node.ReadBool("BlockTelecontrol");
            motionPrivacy = node != null && node.ReadBool("BlockMotionPrivacy");
            clientPrivacyZones = node != null && node.ReadBool("BlockClientPrivacyZones");
            return Found(node);
        }

        public bool IsTelecontrolCamera(Guid mediaChannel) { return FindNode(mediaChannel)?.ReadBool("Telecontrol") ?? false; }

        public GngRegistryMacroResult GetEvents(out ArrayList events)
        {
            events = new ArrayList(Ids(Items("Events")));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult GetEventSettings(Guid eventId, out GngEventSettings settings, out string fullName, out string name,
            out string description)
        {
            var node = FindNode(eventId);
            settings = new GngEventSettings { Active = node != null && node.ReadBool("Active"), EventTypeID = node?.ReadLong("EventTypeID") ?? 0 };
            fullName = node?.ReadText("FullName");
            name = node?.ReadText("Name");
            description = node?.ReadText("Description");
            return Found(node);
        }

        public GngRegistryMacroResult GetTimeRanges(out List<Guid> timeRanges)
        {
            timeRanges = Ids(Items("TimeRanges"));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        /// <summary>The task settings node of a media channel (created when missing); null for an unknown channel.</summary>
        private GngRegNode TaskNode(Guid mediaChannel, string task)
        {
            return FindNode(mediaChannel)?.GetSubNode(task, true);
        }

        private static GngMediaTask ReadTask(GngRegNode node)
        {
            return new GngMediaTask
            {
                MediaTaskMode = node != null && node.ReadBool("Enabled") ? GngMediaTaskMode.Enabled : GngMediaTaskMode.Disabled,
                DefaultTask = new GngMediaTaskSettings { FrameDistanceInMilliseconds = node?.ReadLong("FrameDistance") ?? 0 }
            };
        }

        private static GngRegistryMacroResult WriteTask(GngRegNode node, GngMediaTask mediaTask)
        {
            if (node == null) return GngRegistryMacroResult.MACRO_NOTFOUND;
            node.WriteBool("Enabled", mediaTask.MediaTaskMode == GngMediaTaskMode.Enabled);
            node.WriteString("FrameDistance", mediaTask.DefaultTask.FrameDistanceInMilliseconds.ToString(CultureInfo.InvariantCulture));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult GetLiveStreamSettings(Guid mediaChannel, Guid timeRange, out GngMediaTask mediaTask, out bool isExtensionNode)
        {
            var node = TaskNode(mediaChannel, "LiveStream");
            mediaTask = ReadTask(node);
            isExtensionNode = false;
            return Found(node);
        }

        public GngRegistryMacroResult SetLiveStreamSettings(Guid mediaChannel, Guid timeRange, GngMediaTask mediaTask, bool isExtensionNode)
        {
            return WriteTask(TaskNode(mediaChannel, "LiveStream"), mediaTask);
        }

        public GngRegistryMacroResult GetPermanentRecordingSettings(Guid mediaChannel, Guid timeRange, out GngMediaTask mediaTask, out uint divisor)
        {
            return GetPermanentRecordingSettings(mediaChannel, out mediaTask, out divisor);
        }

        public GngRegistryMacroResult GetPermanentRecordingSettings(Guid mediaChannel, out GngMediaTask mediaTask, out uint divisor)
        {
            var node = TaskNode(mediaChannel, "PermanentRecording");
            mediaTask = ReadTask(node);
            divisor = (uint)(node?.ReadLong("Divisor") ?? 0);
            return Found(node);
        }

        public GngRegistryMacroResult SetPermanentRecordingSettings(Guid mediaChannel, Guid timeRange, GngMediaTask mediaTask, bool isExtensionNode, uint divisor)
        {
            var node = TaskNode(mediaChannel, "PermanentRecording");
            node?.WriteString("Divisor", divisor.ToString(CultureInfo.InvariantCulture));
            return WriteTask(node, mediaTask);
        }

        public GngRegistryMacroResult GetHardwareModules(out List<Guid> modules)
        {
            modules = Ids(Items("HardwareModules"));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult GetMediaChannelHardwareAssignment(Guid mediaChannel, out Guid hardwareInterface, out Guid hardwareChannel)
        {
            var node = FindNode(mediaChannel);
            hardwareInterface = node != null && node.ValueExists("HardwareInterface") ? Guid.Parse(node.ReadString("HardwareInterface")) : Guid.Empty;
            hardwareChannel = node != null && node.ValueExists("HardwareChannel") ? Guid.Parse(node.ReadString("HardwareChannel")) : Guid.Empty;
            return Found(node);
        }

        public GngRegistryMacroResult GetGTectFailoverHosts(out List<Guid> hosts)
        {
            hosts = Ids(Items("GTectFailover"));
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult AddGTectFailoverHostIfNotExists(string hostName, out Guid host)
        {
            host = root.GetSubNode("GTectFailover", true).GetSubNode(hostName, true).Id;
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult GetGTectFailoverMediaChannelsOnHost(Guid host, out List<Guid> channels)
        {
            var node = FindNode(host);
            channels = node == null ? new List<Guid>() : Ids(node.SubNodes);
            return Found(node);
        }

        public GngRegistryMacroResult GetGTectFailoverMediaChannel(Guid channel, out Guid mediaChannel)
        {
            var node = FindNode(channel);
            mediaChannel = node != null && node.ValueExists("MediaChannel") ? Guid.Parse(node.ReadString("MediaChannel")) : Guid.Empty;
            return Found(node);
        }

        public GngRegistryMacroResult AddGTectFailoverMediaChannelsOnHost(Guid host, Guid mediaChannel, bool enabled, out Guid channel)
        {
            var node = FindNode(host);
            channel = Guid.Empty;
            if (node == null) return GngRegistryMacroResult.MACRO_NOTFOUND;
            var added = node.GetSubNode(Guid.NewGuid().ToString(), true);
            added.WriteString("MediaChannel", mediaChannel.ToString());
            added.WriteBool("Enabled", enabled);
            channel = added.Id;
            return GngRegistryMacroResult.MACRO_SUCCESS;
        }

        public GngRegistryMacroResult SetGTectFailoverMediaChannelEnabled(Guid channel, bool enabled)
        {
            var node = FindNode(channel);
            node?.WriteBool("Enabled", enabled);
            return Found(node);
        }

        public GngRegistryMacroResult SetGTectFailoverVCAAlgorithmsEnable(Guid channel, string algorithm, bool enabled)
        {
            var node = FindNode(channel);
            node?.GetSubNode("VCAAlgorithms", true).WriteBool(algorithm, enabled);
            return Found(node);
        }

        public void Dispose() { }
    }
}
