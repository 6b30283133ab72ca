// Stand-in for a mobile device: the automation service on an Android/iOS device that the mobile plug-in (Ranorex.Plugin.Mobile) finds by
// UDP discovery and talks XML-RPC to over TCP. Its service listens on 127.0.0.1 (a free port); discovery broadcasts
// are answered from 127.0.0.1, to senders on this machine only. It answers the calls of the plug-in's discovery and
// connect path: the discovery request (device info), Syn, GetAppList, GetActiveApp and an empty UI tree. Every other
// call gets an XML-RPC fault. There is no device logic behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MobileDeviceStandIn
{
	/// <summary>An app the stand-in lists as installed and instrumented.</summary>
	public sealed class StandInApp
	{
		public string Name { get; set; }
		public string PackageName { get; set; }
		public string RxVersion { get; set; }
	}

	public sealed class DeviceStandIn : IDisposable
	{
		static readonly Encoding encoding = new UTF8Encoding(false);

		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly UdpClient discoveryReceiver;
		readonly UdpClient discoveryAnswerer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		readonly List<TcpClient> clients = new List<TcpClient>();
		volatile bool stopped;

		public string DeviceName { get; set; } = "StandIn Device";
		public string Platform { get; set; } = "Android";
		public string RxVersion { get; set; } = "3.0.0";
		public string OsVersionName { get; set; } = "Stand-in";
		public string OsVersionNumber { get; set; } = "10";
		public List<StandInApp> Apps { get; } = new List<StandInApp>();

		/// <summary>TCP port of the device service (device and app calls), on 127.0.0.1.</summary>
		public int ServicePort { get; private set; }

		/// <summary>UDP port on which discovery broadcasts are answered.</summary>
		public int DiscoveryPort { get; private set; }

		/// <summary>Method names of the calls received, in order (heartbeat pings left out).</summary>
		public List<string> Calls { get; } = new List<string>();

		/// <param name="discoveryPort">A free UDP port; the plug-in's discovery client broadcasts to it.</param>
		public DeviceStandIn(int discoveryPort)
		{
			// The plug-in broadcasts to 255.255.255.255 from each interface that is up (under Mono on Linux the loopback
			// interface reports Unknown, so not from 127.0.0.1): a socket bound to 127.0.0.1 never sees that, one bound to
			// the broadcast address gets only broadcasts (Linux). Answers go out from 127.0.0.1, and only to senders on
			// this machine.
			discoveryReceiver = new UdpClient(new IPEndPoint(IPAddress.Broadcast, discoveryPort));
			DiscoveryPort = discoveryPort;
		}

		public void Start()
		{
			listener.Start();
			ServicePort = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(AcceptLoop) { IsBackground = true, Name = "StandIn accept" }.Start();
			new Thread(DiscoveryLoop) { IsBackground = true, Name = "StandIn discovery" }.Start();
		}

		public void Dispose()
		{
			stopped = true;
			listener.Stop();
			discoveryReceiver.Close();
			discoveryAnswerer.Close();
			lock (clients)
			{
				foreach (var c in clients)
					c.Close();
			}
		}

		void DiscoveryLoop()
		{
			try
			{
				while (!stopped)
				{
					var from = new IPEndPoint(IPAddress.Any, 0);
					var data = discoveryReceiver.Receive(ref from);
					if (!IsThisMachine(from.Address) || !IsDiscoveryRequest(encoding.GetString(data)))
						continue;
					var answer = encoding.GetBytes(Response(null, DeviceInfo()));
					discoveryAnswerer.Send(answer, answer.Length, from);
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		static bool IsThisMachine(IPAddress address)
		{
			return IPAddress.IsLoopback(address) || NetworkInterface.GetAllNetworkInterfaces()
				.SelectMany(i => i.GetIPProperties().UnicastAddresses).Any(a => a.Address.Equals(address));
		}

		static bool IsDiscoveryRequest(string packet)
		{
			try
			{
				return MethodName(XElement.Parse(packet)) == "DiscoveryRequest";
			}
			catch (System.Xml.XmlException)
			{
				return false;
			}
		}

		void AcceptLoop()
		{
			try
			{
				while (!stopped)
				{
					var client = listener.AcceptTcpClient();
					lock (clients)
						clients.Add(client);
					new Thread(() => Serve(client)) { IsBackground = true, Name = "StandIn client" }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		void Serve(TcpClient client)
		{
			var received = new StringBuilder();
			var buffer = new byte[64 * 1024];
			try
			{
				var stream = client.GetStream();
				int count;
				while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					received.Append(encoding.GetString(buffer, 0, count));
					string packet;
					while ((packet = TakePacket(received)) != null)
					{
						var answer = Answer(XElement.Parse(packet));
						if (answer == null)
							continue;
						var bytes = encoding.GetBytes(answer);
						stream.Write(bytes, 0, bytes.Length);
					}
				}
			}
			catch (Exception) when (stopped) { }
			catch (System.IO.IOException) { }
			finally
			{
				client.Close();
			}
		}

		static string TakePacket(StringBuilder received)
		{
			var text = received.ToString();
			const string end = "</methodCall>";
			int start = text.IndexOf("<methodCall>", StringComparison.Ordinal);
			int stop = start < 0 ? -1 : text.IndexOf(end, start, StringComparison.Ordinal);
			if (stop < 0)
				return null;
			received.Remove(0, stop + end.Length);
			return text.Substring(start, stop + end.Length - start);
		}

		string Answer(XElement call)
		{
			var name = MethodName(call);
			var id = (string)call.Element("id");
			if (name == "Ping" && id == null)
				return null;   // heartbeat, not answered
			lock (Calls)
				Calls.Add(name);

			switch (name)
			{
				case "Syn":
					return Response(id, call.Descendants("value").First());
				case "DiscoveryRequest":
					return Response(id, DeviceInfo());
				case "GetAppList":
					return Response(id, Array(Apps.Select(a => Struct(
						Member("AppName", String(a.Name)),
						Member("AppPort", Int(ServicePort)),
						Member("PacketName", String(a.PackageName)),
						Member("RxVersion", String(a.RxVersion))))));
				case "GetActiveApp":
					return Response(id, String(string.Empty));
				case "GetFullHierachy":
					return Response(id, Array(Enumerable.Empty<XElement>()));
				default:
					return Fault(id, "'" + name + "' is not answered by the device stand-in.");
			}
		}

		XElement DeviceInfo()
		{
			return Struct(
				Member("DeviceName", String(DeviceName)),
				Member("RxServicePort", Int(ServicePort)),
				Member("RxServiceDiscoveryPort", Int(DiscoveryPort)),
				Member("HostAddress", String(IPAddress.Loopback.ToString())),
				Member("RxVersion", String(RxVersion)),
				Member("RxPlatform", String(Platform)),
				Member("OsVersionName", String(OsVersionName)),
				Member("OsVersionNumber", String(OsVersionNumber)));
		}

		static string MethodName(XElement call) => ((string)call.Element("methodName"))?.Trim();

		static string Response(string id, XElement value)
		{
			var response = new XElement("methodResponse",
				new XElement("params", new XElement("param", value)));
			if (id != null)
				response.AddFirst(new XElement("id", id));
			return response.ToString(SaveOptions.DisableFormatting);
		}

		static string Fault(string id, string message)
		{
			var response = new XElement("methodResponse",
				new XElement("id", id ?? "0"),
				new XElement("fault", Struct(Member("faultCode", Int(1)), Member("faultString", String(message)))));
			return response.ToString(SaveOptions.DisableFormatting);
		}

		static XElement String(string s) => new XElement("value", new XElement("string", s));
		static XElement Int(int i) => new XElement("value", new XElement("int", i));
		static XElement Member(string name, XElement value) => new XElement("member", new XElement("name", name), value);
		static XElement Struct(params XElement[] members) => new XElement("value", new XElement("struct", members));
		static XElement Array(IEnumerable<XElement> values) => new XElement("value", new XElement("array", new XElement("data", values)));
	}
}
