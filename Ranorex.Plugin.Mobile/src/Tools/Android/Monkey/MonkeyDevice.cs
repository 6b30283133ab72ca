/*
 * Each device action goes through the scheduler as one queued step. Automate sends a batch of
 * Monkey commands over a lazily opened TCP connection, then drops the cached UI tree and signals
 * the scheduler to refresh the tree and, when enabled, the screenshot. Screenshot and UI tree are
 * cached in fields; the getters fill an empty cache through the scheduler. Refreshes run an adb
 * capture on the device, pull the file into a temp file and parse it. Dispose tears down the
 * scheduler, connection, Monkey process, port forward and cached bitmap in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

using NLog;

using Ranorex.Common.IO;
using Ranorex.Common.Process;
using Ranorex.Common.Types;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Tools.Android.Monkey.Interfaces;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey {
	/// <summary>
	/// Automates the Android OS of a device on USB: the Monkey tool of the device ("monkey --port") takes its text
	/// commands (tap, touch down/move/up, press, type; answered "OK" or "ERROR") over a TCP connection that adb
	/// forwards; the screen comes from screencap and the UI tree from uiautomator's dump.
	/// </summary>
	internal sealed class MonkeyDevice : IMonkeyDevice {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Splits uiautomator bounds such as "[0,63][1080,200]" into left, top, right and bottom.
		/// </summary>
		private static readonly Regex boundsRegex = new Regex(@"\[(-?\d+),(-?\d+)\]\[(-?\d+),(-?\d+)\]");
		/// <summary>
		/// Group 1 is the key name; anything else up to the closing brace is dropped, so "{Enter}"
		/// and "{Enter x}" both press ENTER.
		/// </summary>
		private static readonly Regex keyRegex = new Regex(@"\{(\w+)[^}]*\}");

		/// <summary>
		/// The port Monkey listens on, on the device; the local port forwarded to it is chosen at
		/// run time.
		/// </summary>
		private const int MonkeyPort = 1080;
		private const string DeviceDumpPath = "/sdcard/rx_window_dump.xml";
		private const string DeviceScreenPath = "/sdcard/rx_screen.png";

		private readonly DeviceSerial serial;
		private readonly string adbPath;
		private readonly IFileSystemService fileSystem;
		private readonly IProcessService processService;
		private readonly TimeSpan toolTimeout;
		private readonly bool fetchScreenshots;
		private readonly IMonkeyTaskScheduler scheduler;
		/// <summary>
		/// Taken around the cached screenshot and UI tree and around the connection fields.
		/// </summary>
		private readonly object sync = new object();

		private IProcess monkeyProcess;
		private TcpClient client;
		private StreamReader reader;
		private StreamWriter writer;
		/// <summary>
		/// Zero until the first connection sets up the adb forward; Dispose removes the forward
		/// only when it was set.
		/// </summary>
		private int localPort;
		private Bitmap screenshot;
		private List<Dictionary<string, object>> uiTree;
		private bool disposed;

		public MonkeyDevice(string deviceSerial, IPathService pathService, IFileSystemService fileSystem,
			IProcessService processService, TimeSpan toolTimeout, bool fetchScreenshots) {
			// A null serial becomes empty, which leaves adb without a -s option.
			this.serial = new DeviceSerial(deviceSerial ?? string.Empty);
			this.adbPath = pathService.GetSpecialPath(RemotePlatform.Android, "adb.exe");
			this.fileSystem = fileSystem;
			this.processService = processService;
			this.toolTimeout = toolTimeout;
			this.fetchScreenshots = fetchScreenshots;
			// The inner scheduler gets the two refresh methods as callbacks; the outer watcher is
			// also given SetScreenshot.
			this.scheduler = new MonkeyInterprocessLockWatcher(
				new MonkeyTaskScheduler(serial.Identifier, UpdateScreenshot, UpdateUiTree), SetScreenshot);
		}

		public Bitmap GetScreenshot() {
			if (!fetchScreenshots) {
				return null;
			}
			scheduler.SignalUpdateScreenshotIntend();
			// Only a missing cache is filled synchronously; otherwise the cached image is returned
			// and the signal above asks for a newer one.
			if (screenshot == null) {
				Run(UpdateScreenshot);
			}
			lock (sync) {
				// Returns a copy, so the caller may dispose it while the cache is replaced or
				// disposed.
				return screenshot == null ? null : new Bitmap(screenshot);
			}
		}

		public List<Dictionary<string, object>> GetUiTree() {
			// The cache is cleared after each automation, so the first call after one reads a
			// fresh dump.
			if (uiTree == null) {
				Run(UpdateUiTree);
			}
			lock (sync) {
				// An empty list if the refresh left no tree.
				return uiTree ?? new List<Dictionary<string, object>>();
			}
		}

		public void Touch(int x, int y) {
			Automate("tap " + x + " " + y);
		}

		public void Swipe(int x, int y, double angle, int distance, int steps, int durationMs) {
			// At least one step, which also keeps the divisions below away from zero.
			steps = Math.Max(1, steps);
			// The angle is in degrees from the positive x axis, with y growing downward on screen.
			// For example, x=100, y=200, angle 0, distance 300, 3 steps and 600 ms give: touch
			// down 100 200; sleep 200, touch move 200 200; sleep 200, touch move 300 200; sleep
			// 200, touch up 400 200.
			double radians = angle * Math.PI / 180;
			var commands = new List<string> { "touch down " + x + " " + y };
			for (int i = 1; i <= steps; i++) {
				int px = x + (int)Math.Round(Math.Cos(radians) * distance * i / steps);
				int py = y + (int)Math.Round(Math.Sin(radians) * distance * i / steps);
				// Integer division: 100 ms over 3 steps sleeps 33 ms each.
				commands.Add("sleep " + Math.Max(0, durationMs / steps));
				commands.Add((i == steps ? "touch up " : "touch move ") + px + " " + py);
			}
			Automate(commands.ToArray());
		}

		public void Press(string sequence) {
			Automate(ToCommands(sequence).ToArray());
		}

		public void SetText(int x, int y, string text) {
			// Taps the point before typing, within the same queued step.
			Automate(new[] { "tap " + x + " " + y }.Concat(ToCommands(text)).ToArray());
		}

		public void Dispose() {
			if (disposed) {
				return;
			}
			// Set first, so a second call returns at once; the scheduler is then disposed before
			// the connection and process that its actions use.
			disposed = true;
			((IDisposable)scheduler).Dispose();
			lock (sync) {
				if (client != null) {
					// Asks Monkey to exit; the answer is not checked.
					TrySend("quit");
					client.Close();
					client = null;
				}
				if (monkeyProcess != null && !monkeyProcess.HasExited) {
					processService.KillProcess(monkeyProcess);
				}
				if (localPort != 0) {
					RunAdb(string.Format("forward --remove tcp:{0}", localPort));
				}
				if (screenshot != null) {
					screenshot.Dispose();
					screenshot = null;
				}
			}
		}

		/// <summary>
		/// Key names in braces ({Enter}, {Back}) are pressed as key codes, the text between them is typed word by word.
		/// </summary>
		private static IEnumerable<string> ToCommands(string sequence) {
			// Text before, between and after the keys goes through TypeCommands. For example, "ab
			// cd{Enter}x" yields type ab, press KEYCODE_SPACE, type cd, press KEYCODE_ENTER, type
			// x; a null sequence yields no command.
			int last = 0;
			foreach (Match key in keyRegex.Matches(sequence ?? string.Empty)) {
				foreach (var command in TypeCommands(sequence.Substring(last, key.Index - last))) {
					yield return command;
				}
				yield return "press KEYCODE_" + key.Groups[1].Value.ToUpperInvariant();
				last = key.Index + key.Length;
			}
			foreach (var command in TypeCommands((sequence ?? string.Empty).Substring(last))) {
				yield return command;
			}
		}

		private static IEnumerable<string> TypeCommands(string text) {
			// Each space becomes a SPACE key press. For example, "a  b" splits into a, empty and
			// b, giving type a, two SPACE presses, then type b; empty text gives nothing.
			var words = text.Split(' ');
			for (int i = 0; i < words.Length; i++) {
				if (i > 0) {
					yield return "press KEYCODE_SPACE";
				}
				if (words[i].Length > 0) {
					yield return "type " + words[i];
				}
			}
		}

		private void Automate(params string[] commands) {
			// All commands go as one queued action, so no other action runs between them.
			Run(() => {
				foreach (var command in commands) {
					Send(command);
				}
			});
			lock (sync) {
				// Drops the tree so that the next GetUiTree reads the screen as it is after the
				// action.
				uiTree = null;
			}
			scheduler.SignalUpdateUiIntend();
			if (fetchScreenshots) {
				scheduler.SignalUpdateScreenshotIntend();
			}
		}

		private void Run(Action action) {
			var task = scheduler.EnqueueAutomationAction(action);
			try {
				// Only the wait is bounded by toolTimeout; the queued action is not cancelled
				// here.
				if (!task.Wait(toolTimeout)) {
					throw new TimeoutException(string.Format("The Android OS of device '{0}' did not answer in {1}.", serial, toolTimeout));
				}
			}
			catch (AggregateException ex) {
				// Rethrows the action's inner exception as a MonkeyAutomationException with the
				// same message.
				throw new MonkeyScript.MonkeyAutomationException(ex.InnerException.Message, ex.InnerException);
			}
		}

		private void SetScreenshot(Bitmap bitmap) {
			lock (sync) {
				// Skips disposing when the cached bitmap itself is passed in, because the copy
				// below still reads from it.
				if (screenshot != null && !ReferenceEquals(screenshot, bitmap)) {
					screenshot.Dispose();
				}
				// Stores a copy, so the cache does not depend on the caller's bitmap or on the
				// stream it was loaded from; UpdateScreenshot disposes both right after.
				screenshot = bitmap == null ? null : new Bitmap(bitmap);
			}
		}

		private void UpdateScreenshot() {
			// Writes a PNG to a file on the device, which Pull copies to a temp file and reads as
			// bytes.
			RunAdb("shell screencap -p " + DeviceScreenPath);
			var bytes = Pull(DeviceScreenPath, file => fileSystem.File.ReadAllBytes(file));
			using (var stream = new MemoryStream(bytes))
			using (var bitmap = new Bitmap(stream)) {
				SetScreenshot(bitmap);
			}
		}

		private void UpdateUiTree() {
			RunAdb("shell uiautomator dump " + DeviceDumpPath);
			var tree = ParseUiDump(Pull(DeviceDumpPath, file => fileSystem.ReadTextFile(file)));
			lock (sync) {
				// The new tree replaces the old list in one assignment.
				uiTree = tree;
			}
		}

		/// <summary>
		/// The dump's hierarchy element is the root (id 1, parent 0); every node gets the next id and its parent's.
		/// </summary>
		private static List<Dictionary<string, object>> ParseUiDump(string xml) {
			var result = new List<Dictionary<string, object>>();
			var root = XDocument.Parse(xml).Root;
			// Descendants walks in document order, so a parent's id is known before its
			// children's. For example, hierarchy > node A > node B, then node C directly under the
			// hierarchy, gives A id 2 parent 1, B id 3 parent 2, and C id 4 parent 1.
			var ids = new Dictionary<XElement, long> { { root, 1 } };
			result.Add(new Dictionary<string, object> { { "Id", 1L }, { "ParentId", 0L }, { "RealClass", root.Name.LocalName } });
			foreach (var node in root.Descendants("node")) {
				long id = ids.Count + 1;
				ids[node] = id;
				// Every XML attribute is kept under its own name; the keys set below are added or
				// overwrite ones with the same name.
				var properties = node.Attributes().ToDictionary(a => a.Name.LocalName, a => (object)a.Value);
				properties["Id"] = id;
				properties["ParentId"] = ids[node.Parent];
				properties["RealClass"] = (string)node.Attribute("class");
				properties["Enabled"] = (string)node.Attribute("enabled") == "true";
				properties["hasFocus"] = (string)node.Attribute("focused") == "true";
				// Every node is reported as visible.
				properties["visible"] = true;
				var bounds = boundsRegex.Match((string)node.Attribute("bounds") ?? string.Empty);
				// Nodes without parseable bounds get no Rect entries; "[0,63][1080,200]" gives
				// RectL 0, RectT 63, RectR 1080, RectB 200.
				if (bounds.Success) {
					properties["RectL"] = int.Parse(bounds.Groups[1].Value);
					properties["RectT"] = int.Parse(bounds.Groups[2].Value);
					properties["RectR"] = int.Parse(bounds.Groups[3].Value);
					properties["RectB"] = int.Parse(bounds.Groups[4].Value);
				}
				result.Add(properties);
			}
			return result;
		}

		private T Pull<T>(string devicePath, Func<AbsoluteFilePath, T> read) {
			// The temp name includes the device identifier, so two devices pulling the same file
			// use different local paths.
			var local = fileSystem.TempPath / (FileName)("rx_" + serial.Identifier + "_" + Path.GetFileName(devicePath));
			try {
				RunAdb(string.Format("pull {0} \"{1}\"", devicePath, (string)local));
				return read(local);
			}
			finally {
				// Deleted even when the pull or the read throws.
				fileSystem.DeleteFileIfExists(local);
			}
		}

		private void Send(string command) {
			// Holding sync keeps each command paired with its own answer line.
			lock (sync) {
				EnsureConnected();
				var answer = TrySend(command);
				// Monkey answers OK or ERROR; null means the connection dropped, and TrySend has
				// already cleared the client so the next Send reconnects.
				if (answer == null || !answer.StartsWith("OK", StringComparison.Ordinal)) {
					throw new MonkeyScript.MonkeyAutomationException(
						string.Format("The Android OS of device '{0}' refused '{1}': {2}", serial, command, answer ?? "connection closed"), null);
				}
			}
		}

		private string TrySend(string command) {
			try {
				writer.Write(command + "\n");
				writer.Flush();
				return reader.ReadLine();
			}
			catch (IOException ex) {
				logger.Debug(ex, "Monkey connection lost");
				client.Close();
				client = null;
				return null;
			}
		}

		/// <summary>
		/// Forwards a free local port to the Monkey port of the device and starts the tool there; adb accepts the
		/// connection before the tool listens, so the first "wake" is tried until it is answered.
		/// </summary>
		private void EnsureConnected() {
			if (client != null) {
				return;
			}
			// Port 0 lets the OS pick a free local port; the listener is stopped at once, and only
			// the number is kept for the adb forward, which is set up once per instance.
			if (localPort == 0) {
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				localPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				RunAdb(string.Format("forward tcp:{0} tcp:{1}", localPort, MonkeyPort));
			}
			// The Monkey tool is started again only when no process has been started yet or the
			// last one has exited.
			if (monkeyProcess == null || monkeyProcess.HasExited) {
				monkeyProcess = processService.Start(adbPath, SerialArgs() + "shell monkey --port " + MonkeyPort);
			}
			var deadline = System.DateTime.UtcNow + toolTimeout;
			while (true) {
				try {
					// ReceiveTimeout keeps ReadLine from waiting longer than toolTimeout for an
					// answer.
					client = new TcpClient("127.0.0.1", localPort) { ReceiveTimeout = (int)toolTimeout.TotalMilliseconds };
					var stream = client.GetStream();
					reader = new StreamReader(stream, Encoding.ASCII);
					writer = new StreamWriter(stream, Encoding.ASCII);
					// A null answer means the connection was accepted but closed or timed out, and
					// the loop tries again.
					if (TrySend("wake") != null) {
						return;
					}
				}
				catch (SocketException ex) {
					logger.Debug(ex, "Monkey not reachable yet");
					client = null;
				}
				// Retries every 250 ms until toolTimeout has passed since before the first
				// attempt.
				if (System.DateTime.UtcNow > deadline) {
					throw new MonkeyScript.MonkeyAutomationException(
						string.Format("The Android OS of device '{0}' could not be reached on port {1}.", serial, MonkeyPort), null);
				}
				Thread.Sleep(250);
			}
		}

		private void RunAdb(string args) {
			string output, error;
			int exitCode = processService.Run(adbPath, SerialArgs() + args, toolTimeout, out output, out error);
			// A zero exit code with a "Failure" or "Error:" line in the output still throws.
			if (exitCode != 0 || AdbOutputErrorDetector.IndicatesFailure(output)) {
				throw new MonkeyScript.MonkeyAutomationException(
					string.Format("adb {0} failed ({1}): {2}", args, exitCode, error + output), null);
			}
		}

		private string SerialArgs() {
			// The trailing space lets the result be put straight in front of the arguments.
			return string.IsNullOrEmpty(serial.Serial) ? string.Empty : "-s " + serial.Serial + " ";
		}
	}
}
