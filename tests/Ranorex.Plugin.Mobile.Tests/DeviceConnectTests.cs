/*
 * Each test starts a fresh DeviceStandIn on a free loopback UDP port with one app, and disposes it
 * afterwards. The static constructor registers the mobile settings once and shortens the connect
 * and call timeouts. Discover sends a UDP discovery to the device and picks its entry by display
 * name. CreateDevice turns that entry into an IMobileDevice. The tests then call Connect and check
 * Status, ErrorReason, the app list and the calls the device recorded. Some tests point the
 * endpoint at a bare TcpListener instead, one that never answers or is already closed.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MobileDeviceStandIn;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Capabilities.ConfigParams;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Plugin.Mobile.Device.Cache;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.Device.Compatibility;
using Ranorex.Plugin.Mobile.Device.Storage;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.Utils;
using Xunit;

namespace Ranorex.Plugin.Mobile.Tests
{
	// The plug-in's discovery and connect path against the device stand-in (stubs/MobileDeviceStandIn) on loopback.
	// The element engine refuses its licence on this machine, so these tests start behind it: with the device
	// service's parts as MobilePlugin joins them (MobileDeviceFactory over ChannelFactory, the state machine).
	public class DeviceConnectTests : IDisposable
	{
		/// <summary>
		/// Used as the connect timeout, the call timeout and the discovery wait, and the tests'
		/// time bounds are built from it: the silent-device test allows 2 + 5 = 7 s, the
		/// lost-device test 2 + 2 = 4 s.
		/// </summary>
		static readonly TimeSpan ShortTimeout = TimeSpan.FromSeconds(2);
		readonly DeviceStandIn device;

		static DeviceConnectTests()
		{
			// as the plug-in's initialization registers its settings; a short wait for calls keeps the tests fast
			Configuration.Register(new ConnectTimeoutParam());
			Configuration.Register(new RpcCallTimeoutParam());
			Configuration.Register(new UseAndroidOSParam());
			Configuration.Register(new StoredDevicesConfigParam());
			// Without these two lines, a device that never answers would be waited on for the
			// configured default instead of about two seconds.
			MobilePluginConfig.ConnectTimeout = new Duration(ShortTimeout);
			MobilePluginConfig.RpcCallTimeout = new Duration(ShortTimeout);
		}

		public DeviceConnectTests()
		{
			// xUnit builds a new instance for every test, so each test gets its own device and
			// port.
			device = new DeviceStandIn(FreeUdpPort());
			// The single app: RefreshRanorexCompatibleApps must return exactly this one, and its
			// RxVersion "3.0.0" reappears as PlatformInformation.RxVersion.
			device.Apps.Add(new StandInApp { Name = "Demo App", PackageName = "com.example.demo", RxVersion = "3.0.0" });
			device.Start();
		}

		public void Dispose() => device.Dispose();

		[Fact]
		public void DiscoveryFindsTheDeviceOnLoopback()
		{
			var found = Discover();

			Assert.Equal(IPAddress.Loopback, found.Address);
			// ServicePort and DiscoveryPort differ: discovery is asked on one, and the endpoint it
			// reports carries the other.
			Assert.Equal(device.ServicePort, found.Port);
			Assert.Equal(RemotePlatform.Android, found.Platform.MobilePlatform);
			Assert.Equal(RemoteConnectionType.Network, found.ConnectionType);
		}

		[Fact]
		public void DiscoveredDeviceIsConnectedAndItsAppListRead()
		{
			var mobile = CreateDevice(Discover());

			mobile.Connect();

			Assert.Equal(ChannelState.ChannelConnected, mobile.Status);
			var app = Assert.Single(mobile.RefreshRanorexCompatibleApps());
			Assert.Equal("com.example.demo", app.PlatformName);
			Assert.Equal("3.0.0", mobile.PlatformInformation.RxVersion);
			// Only the first three recorded calls are compared, in order, so calls after the
			// app-list refresh do not matter.
			Assert.Equal(new[] { "Syn", "GetAppList", "DiscoveryRequest" }, device.Calls.Take(3));
		}

		[Fact]
		public void DeviceThatDoesNotAnswerEndsNotConnected()
		{
			// accepts the connection, never answers
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try
			{
				// Discovery port and platform come from a real discovery, but the service port is
				// the silent listener's, so the connect reaches a socket that accepts and never
				// replies.
				var info = new EndpointInformation("Silent", "127.0.0.1", device.DiscoveryPort, ((IPEndPoint)silent.LocalEndpoint).Port,
					true, false, Discover().Platform, RemoteConnectionType.Network);
				var mobile = CreateDevice(info);
				var watch = System.Diagnostics.Stopwatch.StartNew();

				mobile.Connect();

				// The bound is the two-second connect timeout plus a five-second margin, so
				// Connect must give up on its own rather than hang.
				Assert.True(watch.Elapsed < ShortTimeout + TimeSpan.FromSeconds(5));
				Assert.Equal(ChannelState.ConnectFailed, mobile.Status);
				Assert.Contains("timed out", mobile.ErrorReason);
			}
			finally
			{
				// Runs even when an assertion fails, so the listener's port is released.
				silent.Stop();
			}
		}

		[Fact]
		public void DeviceThatGoesAwayEndsNotConnected()
		{
			var mobile = CreateDevice(Discover());
			mobile.Connect();
			var lost = new System.Threading.ManualResetEventSlim();
			// Subscribed after Connect, so only later changes are seen; the event is set the first
			// time the status turns ConnectFailed.
			mobile.StatusChangedEvent += (s, e) =>
			{
				if (mobile.Status == ChannelState.ConnectFailed)
					lost.Set();
			};

			// Stopping the device under an open connection; Dispose at the end of the test calls
			// it a second time.
			device.Dispose();

			// The status and reason are put into the failure message, so a timeout shows where the
			// device stopped.
			Assert.True(lost.Wait(ShortTimeout + ShortTimeout), mobile.Status + " " + mobile.ErrorReason);
		}

		[Fact]
		public void TextFromTheDeviceKeepsItsTabsAndLineBreaks()
		{
			// Tab and newline must come back unchanged as the app's DisplayName after passing
			// through the device protocol.
			device.Apps[0].Name = "Demo\tApp\nBeta";
			var mobile = CreateDevice(Discover());

			mobile.Connect();

			Assert.Equal("Demo\tApp\nBeta", Assert.Single(mobile.RefreshRanorexCompatibleApps()).DisplayName);
		}

		[Fact]
		public void DiscoveryStartedAgainRunsUntilItsOwnTimeout()
		{
			var client = new DeviceDiscoveryClient(IPAddress.Loopback, device.DiscoveryPort);
			client.BeginDiscover(TimeSpan.FromSeconds(3));
			System.Threading.Thread.Sleep(2000);
			// Restarted at about 2 s with a new 3 s limit.
			client.BeginDiscover(TimeSpan.FromSeconds(3));

			System.Threading.Thread.Sleep(2000);

			// At about 4 s the first run's 3 s limit has passed, so only the second run's limit
			// can keep IsDiscovering true.
			Assert.True(client.IsDiscovering);
			client.Abort();
		}

		[Fact]
		public void IosUsbChannelWhoseServiceIsNotReachableSaysSoOnUse()
		{
			var closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			var port = ((IPEndPoint)closed.LocalEndpoint).Port;
			// Starting and stopping the listener leaves a port that nothing listens on.
			closed.Stop();
			var info = new EndpointInformation("iPhone", "127.0.0.1", device.DiscoveryPort, port, true, false, Platform.GetIOSDefault(), RemoteConnectionType.Usb);
			// Channels stacked as TCP, then XML-RPC, then device logic, all pointed at the closed
			// port.
			var network = new DeviceLogicChannel(new XmlRpcProtocolChannel(new TcpNetworkChannel("127.0.0.1", port, TcpNetworkChannel.DefaultEncoding)));
			var attached = System.Reflection.DispatchProxy.Create<Ranorex.Plugin.Mobile.PlatformComponents.Tools.IToolRunner, AttachedViaUsb>();

			// the path service's interface is internal to the core, so the channel is made as ChannelFactory makes it, by reflection
			var factory = new Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation.PathServiceFactory();
			var paths = factory.GetType().GetMethod("Create", Type.EmptyTypes).Invoke(factory, null);
			// The arguments are matched to IosUsbDeviceLogicChannel's constructor by
			// Activator.CreateInstance.
			using (var channel = (IDeviceLogicChannel)Activator.CreateInstance(typeof(IosUsbDeviceLogicChannel), network, attached, info, paths))
			{
				// the device is still attached via USB, so the failed connect is waited out
				channel.Connect(ShortTimeout);

				var e = Assert.Throws<InvalidOperationException>(() => channel.StartApplication(new AppInformation("com.example.demo", "Demo", 0, "3.0.0"), true, ""));
				Assert.Equal(MobileResources.ExcIosServiceNotReachable, e.Message);
			}
		}

		public class AttachedViaUsb : System.Reflection.DispatchProxy
		{
			/// <summary>
			/// Only IsDeviceConnectedViaUsb is answered, with true; any other IToolRunner member
			/// throws NotSupportedException naming itself, so an unexpected call fails the test.
			/// </summary>
			protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args) =>
				targetMethod.Name == "IsDeviceConnectedViaUsb" ? (object)true : throw new NotSupportedException(targetMethod.Name);
		}

		EndpointInformation Discover()
		{
			// Single throws if the device's name is found zero times or more than once within the
			// wait.
			return new DeviceDiscoveryClient(IPAddress.Loopback, device.DiscoveryPort)
				.Discover(ShortTimeout).Cast<EndpointInformation>().Single(i => i.DisplayName == device.DeviceName);
		}

		// as MobilePlugin joins the device service's parts
		static IMobileDevice CreateDevice(EndpointInformation info)
		{
			// A new factory each call, so every device gets its own cleanup manager and channel
			// cache.
			var factory = new MobileDeviceFactory(new ChannelFactory(new CleanupManager(), new ChannelCacheFactory()), new ReleaseCompatibilityDefinition());
			return factory.Create(info, new DeviceStore(new XmlEndpointConfig()));
		}

		static int FreeUdpPort()
		{
			// Binding port 0 lets the system pick a free port; it is read and released when the
			// client is disposed.
			using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
		}
	}
}
