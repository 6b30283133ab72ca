using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Infrastructure.Serialization.Json;
using IResult = Microsoft.AspNetCore.Http.IResult;

namespace Ranorex.Dex.Components.Network
{
	// Network module runs on Agent side.
	sealed class NetworkModuleFactoryCore : INetworkModuleFactory
	{
		readonly LightInject.IServiceContainer container;

		Func<IAgentControllerApi> getAgent;
		UdpClient discoveryListener;

		public NetworkModuleFactoryCore(LightInject.IServiceContainer container)
		{
			this.container = container;
		}

		public void RegisterCurrentAgent(IAgentControllerApi a)
		{
			getAgent = () => a;
			container.RegisterInstance(() => a);
		}

		public async Task<IDisposable> StartAsync(NetworkModuleConfiguration configuration)
		{
			var app = BuildWebApplication(configuration);
			MapRoutes(app);

			// CreateBuilder + MapRoutes are synchronous and complete before this method yields.
			await app.StartAsync();

			// Start listening for Discoverability
			_ = EnableDiscoverableWithRetryAndWriteMessageOnErrorAsync(configuration);

			return new WebApplicationDisposable(app, this);
		}


		WebApplication BuildWebApplication(NetworkModuleConfiguration configuration)
		{
			var builder = WebApplication.CreateBuilder(Array.Empty<string>());

			builder.Services.Configure<FormOptions>(options =>
			{
				// Allow multipart uploads of arbitrary size. The default
				// multipart body length limit is 128 MB, which large
				// uploads can exceed.
				options.MultipartBodyLengthLimit = long.MaxValue;
			});

			builder.WebHost.ConfigureKestrel(options =>
			{
				// Remove the default request body size limit for non-multipart
				// requests too.
				options.Limits.MaxRequestBodySize = null;
				options.Listen(IPAddress.Any, configuration.BaseAddress.Port);
			});
			builder.WebHost.SuppressStatusMessages(true);
			builder.Logging.ClearProviders();
			var app = builder.Build();

			// Per-request override of the request body size limit.
			app.Use(async (context, next) =>
			{
				var feature = context.Features.Get<IHttpMaxRequestBodySizeFeature>();
				if (feature != null)
				{
					feature.MaxRequestBodySize = null;
				}
				await next();
			});

			return app;
		}

		void MapRoutes(WebApplication app)
		{
			// API ENDPOINTS

			// Info Api
			app.MapGet("api/Info", () => HandleGet(() => ((IDto<AgentData, PlainAgentData, MutableAgentData>)getAgent().Info).ToPlain()));

			// Status Api
			app.MapGet("api/Log", (DateTime? newerThanUtc) =>
			{
				if (newerThanUtc.HasValue)
				{
					var newerThan = new DateTimeOffset(newerThanUtc.Value, TimeSpan.Zero);
					return HandleGet(() =>
						getAgent().ActivityLog
							.Where(e => e.Timestamp > newerThan)
							.ToList());
				}
				return HandleGet(() => getAgent().ActivityLog.ToList());
			});

			// Jobs Api
			app.MapGet("api/Jobs",
				(TimeSpan? maxAge) =>
					{
						var lookback = maxAge ?? TimeSpan.FromDays(3650); // effectively infinite
						return HandleGet(() => getAgent().GetJobs(lookback).ToList());
					});

			app.MapGet("api/Jobs/{id:int}", (int id) => HandleGet(() => GetJobOrThrow(id)));

			app.MapGet("api/Jobs/{id:int}/{command}", (int id, string command) => HandleGet(() => HandleJobCommand(id, command)));

			// Legacy endpoints
			app.MapGet("api/jobs/{id:int}/status", (int id) => HandleGet(() => GetExeState(id)));
			app.MapGet("api/jobs/{id:int}/cancel", (int id) => HandleGet(() => { CancelJob(id); return "OK"; }));

			// POST endpoints

			// New Api
			app.MapPost("api/Jobs", async (HttpContext ctx) =>
			{
				try
				{
					var job = await ReadBodyAsync<JobData>(ctx);
					job.CheckNotNull("body");
					getAgent().AssignNewJob(job);
					return Results.Json(job, PascalCaseJsonOptions);
				}
				catch (Exception e)
				{
					RanorexLog.WebApi.ControllerError(e);
					return Results.Problem(e.Message);
				}
			});

			// Legacy Api
			app.MapPost("api/jobs/{id:int}/status", async (HttpContext ctx, int id, PauseStatus pauseStatus) =>
			{
				try
				{
					return pauseStatus switch
					{
						PauseStatus.NotPaused => Results.Json(ResumeJob(id), PascalCaseJsonOptions),
						PauseStatus.Pausing   => Results.Json(PauseJob(id),  PascalCaseJsonOptions),
						_ => Results.BadRequest()
					};
				}
				catch (Exception e)
				{
					RanorexLog.WebApi.ControllerError(e);
					return Results.Problem(e.Message);
				}
			});

			// JobList commands (POST variant from Controller)
			app.MapPost("api/Jobs/multi/{command}", async (HttpContext ctx, string command) =>
			{
				try
				{
					var jobList = await ReadBodyAsync<JobList>(ctx);
					jobList.CheckNotNull("jobs");
					HandleJobListCommand(jobList.Ids, command);
					return Results.Ok("OK");
				}
				catch (Exception e)
				{
					RanorexLog.WebApi.ControllerError(e);
					return Results.Problem(e.Message);
				}
			});

			// DELETE endpoints

			// New Api
			app.MapDelete("api/Jobs/{id:int}", (int id) =>
			{
				JobAction((a, j) => a.DeleteJob(j), id);
				return Results.Ok();
			});

			// FILE endpoints

			// Get List
			app.MapGet("api/Files", (HttpContext ctx, string? resKey) =>
			{
				var baseUri = $"{ctx.Request.Scheme}://{ctx.Request.Host}/api/Files";
				if (!string.IsNullOrEmpty(resKey))
				{
					return Results.Json($"{baseUri}/{resKey}");
				}
				var list = getAgent().Files.GetAvailableFiles()
					.Select(r => $"{baseUri}/{r}").ToList();
				return Results.Json(list);
			});

			// Download file
			app.MapGet("api/Files/{id}", (string id) =>
			{
				try
				{
					return Results.File(
						getAgent().Files.OpenFile(id),
						contentType: "application/octet-stream",
						fileDownloadName: id);
				}
				catch (Exception e)
				{
					throw new InvalidOperationException($"Failed to load file {id}.", e);
				}
			});

			// Delete file
			app.MapDelete("api/Files/{resKey}", (string resKey) =>
			{
				getAgent().Files.DeleteFile(resKey);
				return Results.Ok();
			});

			// Upload file (multipart)
			app.MapPost("api/Files", async (HttpContext ctx) =>
			{
				AbsoluteFilePath tempFile = null;

				try
				{
					// Accept multipart/form-data
					if (!MediaTypeHeaderValue.TryParse(ctx.Request.ContentType, out var mediaType))
						return Results.BadRequest("Missing Content-Type.");

					var boundary = HeaderUtilities.RemoveQuotes(mediaType.Boundary).Value;
					if (string.IsNullOrWhiteSpace(boundary))
						return Results.BadRequest("Missing multipart boundary.");

					var reader = new MultipartReader(boundary, ctx.Request.Body);

					string? fileName = null;
					FileStream fs = null;

					MultipartSection section;
					while ((section = await reader.ReadNextSectionAsync()) != null)
					{
						if (!ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var disposition))
							continue;
						if (!string.Equals(disposition.DispositionType.Value, "form-data", StringComparison.OrdinalIgnoreCase))
							continue;

						// Prefer filename* if present; fall back to plain filename.
						var onDiskName = disposition.FileNameStar.Value ?? disposition.FileName.Value;
						if (string.IsNullOrWhiteSpace(onDiskName))
							continue;

						// Only the leaf name is used; any directory part sent by the
						// client is dropped so the file always lands in the Files folder.
						fileName = Path.GetFileName(onDiskName.Trim('"').Replace('\\', '/'));
						if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
							return Results.BadRequest("Invalid file name.");

						// Write to a temp file under TempPath, then MOVE it into its
						// final name, so no partially-written file shows up in the
						// Files folder while the upload is still in flight.
						tempFile = AbsoluteFilePath.FromString(Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.data"));
						fs = new FileStream(
							tempFile.Value,
							FileMode.CreateNew,
							FileAccess.Write,
							FileShare.None,
							bufferSize: 1 << 20,
							options: FileOptions.SequentialScan | FileOptions.Asynchronous);

						try
						{
							await section.Body.CopyToAsync(fs);
						}
						finally
						{
							if (fs != null)
							{
								await fs.DisposeAsync();
								fs = null;
							}
						}
						break; // single file per request against this route
					}

					if (fileName == null)
						return Results.BadRequest("No file uploaded.");

					// Move the fully-written temp file into its final dest.
					// Moves are serialized across threads; if a file with the same
					// name already exists, the existing one is kept (first write wins).
					var destDir = getAgent().Files.StorageLocation;
					var fsSvc   = BaseServices.FileSystem;
					var dest    = destDir / FileName.FromString(fileName);
					lock (fileMoveLock)
					{
						if (!fsSvc.File.Exists(dest))
						{
							fsSvc.File.Move(tempFile, dest);
						}
						else
						{
							// A file with the same name already exists — discard ours.
							fsSvc.File.Delete(tempFile);
						}
					}

					var list = new List<string> { dest.Value };
					return Results.Json(list, PascalCaseJsonOptions);
				}
				catch (Exception e)
				{
					// Best-effort cleanup of the temp file when the request fails.
					try
					{
						if (tempFile != null && File.Exists(tempFile.Value))
							File.Delete(tempFile.Value);
					}
					catch
					{
						// Intentionally swallowed: the cleanup failure must not mask the
						// primary exception, which is logged and reported below.
					}
					RanorexLog.WebApi.ControllerError(e);
					return Results.Problem(e.ToString());
				}
			});
		}

		// Shared JSON settings

		static readonly JsonSerializerSettings JsonSettings = CreateJsonSettings();

		static JsonSerializerSettings CreateJsonSettings() => new()
		{
			Converters = { new KeyValueDataConverter(), new StringEnumConverter(new CamelCaseNamingStrategy(), true) }
		};

		static readonly JsonSerializerOptions PascalCaseJsonOptions = new(JsonSerializerDefaults.General);

		// Serializes the move on the upload route so no two writers race on the rename.
		static readonly object fileMoveLock = new();


		// Run a handler, serialize as JSON, turn exceptions into 500.
		static IResult HandleGet(Func<object> action)
		{
			try
			{
				return Results.Json(action(), PascalCaseJsonOptions);
			}
			catch (Exception e)
			{
				RanorexLog.WebApi.ControllerError(e);
				return Results.Problem(e.Message);
			}
		}

		async Task<T> ReadBodyAsync<T>(HttpContext ctx)
		{
			using var reader = new StreamReader(ctx.Request.Body);
			var json = await reader.ReadToEndAsync();
			return JsonConvert.DeserializeObject<T>(json, JsonSettings);
		}

		JobData GetJobOrThrow(int id)
		{
			var job = getAgent().GetJobFromId(id);
			if (!job.HasValue)
				throw new ArgumentException($"Job with id {id} not found.");
			return job.Value;
		}

		TestExeState GetExeState(int id)
		{
			var job = getAgent().GetJobFromId(id);
			if (!job.HasValue)
				return null;
			return getAgent().GetExeState(job.Value)
				.UnwrapOrDefault();
		}

		TestExeState PauseJob(int id)
		{
			var job = getAgent().GetJobFromId(id);
			if (!job.HasValue)
				return null;
			return getAgent().PauseJob(job.Value)
				.UnwrapOrDefault();
		}

		TestExeState ResumeJob(int id)
		{
			var job = getAgent().GetJobFromId(id);
			if (!job.HasValue)
				return null;
			return getAgent().ResumeJob(job.Value)
				.UnwrapOrDefault();
		}

		void CancelJob(int id) => JobAction((a, j) => a.CancelJob(j), id);

		void JobAction(Action<IAgentControllerApi, JobData> action, int id)
		{
			var agent = getAgent();
			var job = agent.GetJobFromId(id);
			if (!job.HasValue)
				throw new InvalidOperationException($"Job with id {id} does not exist.");
			action(agent, job.Value);
		}

		string HandleJobCommand(int id, string command)
		{
			switch (command.ToLowerInvariant())
			{
				case "cancel": CancelJob(id); return "OK";
				case "delete": JobAction((a, j) => a.DeleteJob(j), id); return "OK";
				default: throw new InvalidOperationException(command);
			}
		}

		void HandleJobListCommand(int[] ids, string command)
		{
			switch (command.ToLowerInvariant())
			{
				case "delete": getAgent().DeleteJobs(ids); break;
				default: throw new InvalidOperationException(command);
			}
		}

		// Stable peer identity — generated once per process and sent in every
		// discovery response, so a controller that receives replies over several
		// network interfaces can recognize them as coming from the same agent.
		static readonly Guid DiscoveryPeerGuid = Guid.NewGuid();


		async Task EnableDiscoverableWithRetryAndWriteMessageOnErrorAsync(NetworkModuleConfiguration configuration)
		{
			try
			{
				var result = await Task.Run(
					() => EnableDiscoverableWithRetry(configuration));
				if (!result)
				{
					RanorexLog.BackgroundTasks.FailedWithMessage("Failed to acquire access to UDP ports.", "Make Agent Discoverable");
				}
			}
			catch (Exception e)
			{
				RanorexLog.BackgroundTasks.Failed(e, "Make Agent Discoverable");
			}
		}

		bool EnableDiscoverableWithRetry(NetworkModuleConfiguration configuration)
		{
			for (var i = 0; i < 5; ++i)
			{
				try
				{
					discoveryListener = new UdpClient(configuration.DiscoveryPort.Value);

					// We intentionally avoid retrying after this point since it's not clear how to interpret multiple discovery receivers
					// and it would take considerable rework to attempt retries in a meaningful way
					_ = Task.Run(() => ListenForDiscovery());

					return true;
				}
				catch (SocketException)
				{
				}

				System.Threading.Thread.Sleep(5000 + i * 1000);
			}

			return false;
		}

		void ListenForDiscovery()
		{
			try
			{
				while (discoveryListener != null)
				{
					var remoteEp = new System.Net.IPEndPoint(IPAddress.Any, 0);
					try
					{
						discoveryListener.Receive(ref remoteEp);
						var data = BuildPeerDiscoveryResponse(remoteEp);
						discoveryListener.Send(data, data.Length, remoteEp);
					}
					catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset)
					{
						continue; // a requester went away; keep listening
					}
					catch (SocketException)
					{
						break; // socket closed → shutdown
					}
					catch (ObjectDisposedException)
					{
						break; // socket closed → shutdown
					}
				}
			}
			catch
			{
				// Best effort
			}
		}

		// Builds a PeerDiscovery response packet:
		// packet header + payload (PeerDiscovery block with one ServiceAddress).
		byte[] BuildPeerDiscoveryResponse(System.Net.IPEndPoint remoteEp)
		{
			// Pick the local IP that routes back to the requester. On multi-NIC hosts
			// the OS default interface can be the wrong one, so the requester's
			// connect-back to the advertised address would fail.
			var localIp = GetLocalIpFor(remoteEp.Address);
			var localPort = ((IPEndPoint)discoveryListener.Client.LocalEndPoint).Port;
			RanorexLog.BackgroundTasks.Executed($"Discovery response: remote={remoteEp.Address}, localIp={localIp}, localPort={localPort}");

			var payload = BuildDiscoveryPayload(localIp, localPort);
			var packetHeader = BuildPacketHeader(payload.Length);

			var result = new byte[1 + packetHeader.Length + payload.Length];
			result[0] = (byte)packetHeader.Length;
			Buffer.BlockCopy(packetHeader, 0, result, 1, packetHeader.Length);
			Buffer.BlockCopy(payload, 0, result, 1 + packetHeader.Length, payload.Length);
			return result;
		}

		static byte[] BuildPacketHeader(int payloadSize)
		{
			using var ms = new MemoryStream();
			using (var bw = new BinaryWriter(ms))
			{
				bw.Write(3);             // Version
				bw.Write((int)0);        // Flags: no compression

				// Payload registration: 1 payload, 0 references.
				bw.Write((long)payloadSize); // total payload size in bytes
				bw.Write(1);                 // PayloadCount
				bw.Write((long)0);           // Payload[0] reference count

				bw.Write(2);
				bw.Write((long)1);
				bw.Write(1);
				bw.Write(0);

				// Name of discovery type
				var discoveryName = Encoding.UTF8.GetBytes("PeerDiscovery");
				bw.Write(discoveryName.Length);
				bw.Write(discoveryName);
				return ms.ToArray();
			}
		}

		static byte[] BuildDiscoveryPayload(IPAddress localIp, int localPort)
		{
			using var ms = new MemoryStream();
			using (var bw = new BinaryWriter(ms))
			{
				// PeerDiscovery block
				bw.Write(DiscoveryPeerGuid.ToByteArray()); // Peer GUID — stable for the process lifetime
				bw.Write(1);                 // Count: 1 ServiceAddress

				// ServiceAddress: AF_INET(2) + IP length + IP bytes + port
				var ipBytes = localIp.GetAddressBytes();
				var addrSize = 8 + ipBytes.Length + 4; // sa_family(4) + ip length(4) + ip + port(4)

				bw.Write(addrSize);
				bw.Write(2);             // AF_INET
				bw.Write(ipBytes.Length);
				bw.Write(ipBytes);
				bw.Write(localPort);
				return ms.ToArray();
			}
		}

		// Returns the local IP address that the kernel would use to reach `remoteAddress`.
		// Opens a non-sending UDP socket connected to the target to let the kernel pick
		// the appropriate interface + source IP. Falls back to a heuristic if the
		// probe fails.
		static IPAddress GetLocalIpFor(IPAddress remoteAddress)
		{
			try
			{
				using var probe = new System.Net.Sockets.Socket(
					System.Net.Sockets.AddressFamily.InterNetwork,
					System.Net.Sockets.SocketType.Dgram,
					System.Net.Sockets.ProtocolType.Udp);
				probe.Connect(remoteAddress, 1); // port arbitrary; UDP Connect doesn't send
				return ((IPEndPoint)probe.LocalEndPoint).Address;
			}
			catch (Exception e)
			{
				RanorexLog.BackgroundTasks.FailedWithMessage(
					$"GetLocalIpFor({remoteAddress}) failed: {e.Message} — using fallback",
					"Discovery");
				return GetFallbackLocalIp();
			}
		}

		// Heuristic: first non-loopback IPv4 on an up interface. Used only as a last resort.
		static IPAddress GetFallbackLocalIp()
		{
			try
			{
				foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (ni.OperationalStatus != OperationalStatus.Up) continue;
					if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;

					foreach (var addr in ni.GetIPProperties().UnicastAddresses)
					{
						if (addr.Address.AddressFamily == AddressFamily.InterNetwork
						    && !IPAddress.IsLoopback(addr.Address))
						{
							return addr.Address;
						}
					}
				}
			}
			catch
			{
				// Fall through to loopback
			}

			return IPAddress.Loopback;
		}

		// Inner disposable

		sealed class WebApplicationDisposable : IDisposable
		{
			readonly WebApplication app;
			readonly NetworkModuleFactoryCore factory;

			public WebApplicationDisposable(WebApplication app, NetworkModuleFactoryCore factory)
			{
				this.app = app;
				this.factory = factory;
			}

			public void Dispose()
			{
				try
				{
					if (factory.discoveryListener != null)
					{
						factory.discoveryListener.Dispose();
						factory.discoveryListener = null;
					}
					app.StopAsync().GetAwaiter().GetResult();
					((IDisposable)app)?.Dispose();
				}
				catch
				{
					// Best effort
				}
			}
		}
	}
}
