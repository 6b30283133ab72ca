/*
 * Backs the dialog for adding a mobile device. On construction and on each refresh it runs six
 * discovery services (Android and iOS, each over TCP, USB and WiFi) for ten seconds, and adds the
 * devices they report to Discovered on the dispatcher thread captured in the constructor.
 * DiscoveredFiltered shows only devices of the current platform, each flagged when an endpoint
 * with the same display name is already registered. Picking a device copies its fields into
 * DisplayName, Uri and the ports. EndpointInfo turns those fields into an endpoint description, or
 * None when they are incomplete or unusable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Plugin.Mobile;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.JalvaLor.Controls;

namespace Ranorex.Plugin.Controls
{
	internal class AddMobileEndpointViewModel : ViewModel
	{
		private string uri = string.Empty;
		private string displayName = string.Empty;
		private string errorText = string.Empty;
		private readonly DelegateCommand commandRefresh;
		private readonly Dispatcher d;
		private readonly IEnumerable<RuntimeEndpoint> alreadyAddedDevices;
		private bool isDiscovering = false;
		private RemoteEndpointInformationVM selected;
		private RemotePlatform platform = RemotePlatform.Android;
		private RemoteConnectionType connectionType = RemoteConnectionType.Tcp;
		/// <summary>
		/// Holds devices of every platform; filtering by Platform happens in DiscoveredFiltered.
		/// </summary>
		public ObservableCollection<IRemoteEndpointInformation> Discovered {get;} = new ObservableCollection<IRemoteEndpointInformation>();
		public int DiscoveryPort { get; set; } = 65535;
		public int Port { get; set; } = 65535;

		public AddMobileEndpointViewModel(
			IDeviceDiscoveryServiceFactory dicovery,
			IRemotePluginService remotePluginService,
			RemotePlatform platform)
		{
			var rs = remotePluginService.CheckNotNull(nameof(remotePluginService));
			Platform = platform;
			commandRefresh = new DelegateCommand(()=>StartDiscovery(dicovery), ()=> !IsDiscovering);
			// Snapshot taken once, using the platform passed to the constructor, so Platform must
			// be set before this query runs; it is not recomputed if Platform later changes.
			alreadyAddedDevices = rs
				.GetAll()
				.SelectMany(kv=>kv.Value)
				.Where(ep=>GetPlatformFrom(ep)==Platform)
				.ToList();
			
			// Captured before StartDiscovery so that NewDeviceFound, which discovery services may
			// raise on other threads, can marshal onto this thread.
			d = Dispatcher.CurrentDispatcher;
			StartDiscovery(dicovery);
		}

		/// <summary>
		/// Reads the platform name stored in the endpoint's plugin data; returns Unknown when no
		/// platform key is present and the parsed enum value when parsing succeeds.
		/// </summary>
		private static RemotePlatform GetPlatformFrom(RuntimeEndpoint ep)
		{
			if (!ep.Info.PluginData.ContainsKey(EndpointInfoExtensions.PlatformKey))
			{
				return Core.Remoting.RemotePlatform.Unknown;
			}

			if (!Enum.TryParse(ep.Info.PluginData[EndpointInfoExtensions.PlatformKey], out RemotePlatform mobilePlatform))
			{
				return (RemotePlatform)268435455;
			}
			
			return mobilePlatform;
			
		}

		/// <summary>
		/// Rebuilt on every read, so each change notification yields fresh wrappers; AlreadyAdded
		/// flags devices whose display name matches a registered endpoint.
		/// </summary>
		public IList<RemoteEndpointInformationVM> DiscoveredFiltered =>
			Discovered.Where(i=>i.Platform.MobilePlatform==Platform).Select(i=>
				new RemoteEndpointInformationVM(i,AlreadyAdded(i))
			).ToList();

		public ICommand CommandRefresh => commandRefresh;

		public string Uri
		{
			get { return uri; }
			set
			{
				// Also raising EndpointInfo makes bindings re-evaluate it whenever the address
				// changes.
				SetProperty(ref uri, value);
				OnPropertyChanged(nameof(EndpointInfo));;
			}
		}

		public string DisplayName
		{
			get { return displayName; }
			set
			{
				SetProperty(ref displayName, value);
				OnPropertyChanged(nameof(EndpointInfo));;
			}
		}

		public string ErrorText
		{
			get { return errorText; }
			set { SetProperty(ref errorText, value); }
		}

		public bool IsDiscovering
		{
			get { return isDiscovering; }
			set { SetProperty(ref isDiscovering, value); }
		}

		public RemotePlatform Platform
		{
			get { return platform; }
			private set { SetProperty(ref platform, value); }
		}
		
		public string SelectDeviceStepHeader
		{
			get
			{
				var platform = (Platform == RemotePlatform.Android) ? "Android" : "iOS";
				return string.Format(MobileResources.SelectDeviceStep1A, platform);
			}
		}
		
		public RemoteConnectionType ConnectionType
		{
			get { return connectionType; }
			set { SetProperty(ref connectionType, value); }
		}

		public RemoteEndpointInformationVM Selected
		{
			get { return selected; }
			set
			{
				// Compared before SetProperty, because afterwards the field already equals value;
				// reselecting the same item therefore leaves edited fields alone.
				var fireUpdate = selected != value;
				SetProperty(ref selected, value);
				if(fireUpdate)
				{
					UpdateSelected(selected);	
				}
			}
		}

		public Opt<IEndpointInfo> EndpointInfo
		{
			get
			{
				if (string.IsNullOrWhiteSpace(DisplayName) || string.IsNullOrWhiteSpace(Uri))
				{
					return Opt<IEndpointInfo>.None;
				}
				
				var mutableEndpointInfo = new MutableEndpointInfo
				{
					Id = Guid.NewGuid(),
					DisplayName = DisplayName.ToName(),
					Url = Uri,
					DiscoveryPort = DiscoveryPort,
					Port = Port
				};
				
				RemoteConnectionType connectionType;
				
				// While the fields still match the picked list item, its connection type is used
				// instead of being inferred from the address.
				if (IsSelectedByListBox())
				{
					connectionType = Selected.ConnectionType;
				}
				else
				{
					var isIp = IPAddress.TryParse(uri, out _) //Doesn't store anything, just checking
					           && uri.Split('.').Length == 4
					           && String.Empty != uri.Split('.')[3];
					connectionType = isIp ? RemoteConnectionType.Tcp : RemoteConnectionType.Usb;

					if (connectionType == RemoteConnectionType.Usb && Uri.Contains("."))
					{
						//Invalid IP, can't add as an endpoint.
						return Opt<IEndpointInfo>.None;
					}
				}

				mutableEndpointInfo.SetPlatform(Platform.ToString());
				mutableEndpointInfo.SetConnectionType(connectionType.ToString());
				// Reading this property therefore also updates ConnectionType.
				ConnectionType = connectionType;

				return ((IEndpointInfo)mutableEndpointInfo).ToOpt();
			}
		}

		private bool IsSelectedByListBox()
		{
			// Tcp devices are matched by address and others by Metadata, mirroring how
			// UpdateSelected fills Uri.
			return Selected != null
			       && Selected.DisplayName == DisplayName
			       && (Selected.Address.ToString() == Uri
			       || Selected.Metadata == Uri);
		}

		private void UpdateSelected(RemoteEndpointInformationVM selected)
		{
			if (selected != null)
			{
				ConnectionType = selected.ConnectionType;
				Platform = selected.Platform.MobilePlatform;
				DisplayName = selected.DisplayName;
				Uri = (selected.ConnectionType == RemoteConnectionType.Tcp) 
					? selected.Address.ToString()
					: selected.Metadata;
				Port = selected.Port;
				DiscoveryPort = selected.DiscoveryPort;
			}
			else
			{
				// Clearing the selection empties the text fields and restores the default ports,
				// but leaves Platform and ConnectionType unchanged.
				DisplayName = string.Empty;
				Uri = string.Empty;
				Port = EndpointInformation.DefaultDevicePort;
				DiscoveryPort = EndpointInformation.DefaultDiscoveryPort;
			}
		}

		/// <summary>
		/// Clears earlier results, then starts one service per platform and connection type; each
		/// service reports into NewDeviceFound and stops after ten seconds.
		/// </summary>
		private void StartDiscovery(IDeviceDiscoveryServiceFactory dicovery)
		{
			var discoverTime = TimeSpan.FromSeconds(10);
			IndicateDiscovering(discoverTime);
			
			Discovered.Clear();
			
			var discoveryServices = new List<IDeviceDiscoveryService>
			{
				dicovery.Create(RemotePlatform.Android, RemoteConnectionType.Tcp),
				dicovery.Create(RemotePlatform.Android, RemoteConnectionType.Usb),
				dicovery.Create(RemotePlatform.Android, RemoteConnectionType.WiFi),
				dicovery.Create(RemotePlatform.Ios, RemoteConnectionType.Tcp),
				dicovery.Create(RemotePlatform.Ios, RemoteConnectionType.Usb),
				dicovery.Create(RemotePlatform.Ios, RemoteConnectionType.WiFi)
			};

			discoveryServices.ForEach(
				d =>
				{
					d.DeviceDiscoveredEvent += NewDeviceFound;
					d.BeginDiscover(discoverTime);
				}
			);
		}
		
		private void IndicateDiscovering(TimeSpan discoverTime)
		{
			IsDiscovering = true;
			commandRefresh.RaiseCanExecuteChanged();
			
			// The continuation runs on the synchronization context that is current at this point,
			// so this must be called from the UI thread.
			Task.Delay(discoverTime)
				.ContinueWith(t =>
					{
						IsDiscovering = false;
						commandRefresh.RaiseCanExecuteChanged();
					},
					TaskScheduler.FromCurrentSynchronizationContext());
		}
		
		/// <summary>
		/// A device counts as a duplicate only when both display name and connection type match, so
		/// one device seen over USB and over WiFi is listed twice.
		/// </summary>
		private bool AlreadyDiscovered(IRemoteEndpointInformation discovered)
		{
			return Discovered.Any(
				existing =>
					existing.DisplayName == discovered.DisplayName 
					&& existing.ConnectionType == discovered.ConnectionType
				);
		}
		
		private bool AlreadyAdded(IRemoteEndpointInformation discovered)
		{
			return alreadyAddedDevices.Any(
				existing => existing.Info.DisplayName.Value == discovered.DisplayName
			);
		}

		private void NewDeviceFound(object sender, DeviceDiscoveredEventArgs e)
		{
			// Running the check and the add inside Invoke keeps the collection on the dispatcher
			// thread, even when several services report at once.
			d.Invoke(()=> {
				if (!AlreadyDiscovered(e.DeviceInfo))
				{
					Discovered.Add(e.DeviceInfo);
					OnPropertyChanged(nameof(DiscoveredFiltered));
				}
			});
		}
	}
}
