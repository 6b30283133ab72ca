/*
 * Records one screen to an .mkv file by running ffmpeg.exe as a child process with gdigrab and
 * libx264. BeginFileRecording picks the screen, builds the command line and starts the process and
 * the stopwatch. EndFileRecording writes "q" to ffmpeg's input, waits, kills the process if
 * needed, and then deletes the file if it was not kept or is too short. The expectRunning flag is
 * shared between the Exited handler and EndFileRecording so that an exit the caller did not ask
 * for is reported as a crash. Initialize hooks domain unload and process exit so a running
 * recorder is killed.
 */
using NLog;
using Ranorex.Core.Resolver;
using Ranorex.Libs.Threading;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Core.Reporting
{
    using Path = System.IO.Path;
    internal sealed class FfMpegVideoRecordingProvider : IVideoRecordingProvider
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// EndFileRecording deletes a recording shorter than this by videoTimer, even when
        /// keepVideo is true.
        /// </summary>
        private const int MinVideoLengthMs = 2000;
        private const string FfMpegFilename = "ffmpeg.exe";

        /// <summary>
        /// True from a successful start until EndFileRecording begins; the Exited handler treats an
        /// exit while it is set as a crash.
        /// </summary>
        private bool expectRunning;
        private Process recorderProcess;
        private string currentVideoFile;
        private Stopwatch videoTimer = new Stopwatch();

        public string FileExtension => ".mkv";

        /// <summary>
        /// Rounds the stopwatch to whole seconds; Math.Round rounds halves to even, so 2.5 s gives
        /// 2 and 3.5 s gives 4.
        /// </summary>
        public int CurrentVideoLengthSeconds => (int)Math.Round(videoTimer.Elapsed.TotalSeconds);

        public string CurrentVideoFileName => currentVideoFile;

        public void BeginFileRecording(string fileName, VideoRecordingOptions options)
        {
            logger.Trace(() => "FFMpeg start new recording to file: " + fileName);
            var ffmpegExePath = GetFFMpegDir();
            // Without the executable nothing starts, and the previous recorderProcess and
            // currentVideoFile are left as they are.
            if (ffmpegExePath == null)
                return;
            Rectangle recordingBounds;
            var screens = Screen.AllScreens;
            if (options.Source == VideoRecordingSource.Auto)
            {
                // Auto records the screen that holds the mouse pointer and falls back to the
                // primary screen if none does.
                recordingBounds = (screens.FirstOrDefault(s => s.Bounds.Contains(Mouse.Position)) ?? Screen.PrimaryScreen).Bounds;
            }
            else
            {
                // Other sources are read as a 1-based screen number: value 1 selects screens[0],
                // and a number past the last screen falls back to the primary screen.
                var screenIndex = ((int)options.Source) - 1;
                recordingBounds = screens.Length > screenIndex ? screens[screenIndex].Bounds : Screen.PrimaryScreen.Bounds;
            }

            // Relative names are resolved against the report file directory.
            if (!Path.IsPathRooted(fileName))
            {
                fileName = Path.Combine(TestReport.ReportEnvironment.ReportFileDirectory, fileName);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(fileName));

            // libx264 with yuv420p needs even frame sizes, so an odd width or height is cut by one
            // pixel; for example 1366x769 becomes 1366x768.
            recordingBounds = new Rectangle(recordingBounds.X, recordingBounds.Y,
                recordingBounds.Width - (recordingBounds.Width % 2), recordingBounds.Height - (recordingBounds.Height % 2));
            // -y overwrites an existing file, and the offset and size limit gdigrab to the chosen
            // screen's area of the desktop.
            var psiArgs =
                $"-y -framerate {options.Fps} -offset_x {recordingBounds.X} -offset_y {recordingBounds.Y} -video_size {recordingBounds.Width}x{recordingBounds.Height} -f gdigrab -i desktop" +
                $" -profile:v main -level 4.0 -pix_fmt yuv420p -preset:v superfast -b:v {options.Bitrate}k" +
                $" -c:v libx264 -tune animation \"{fileName}\"";
            logger.Trace(() => "Starting ffmpeg with: " + psiArgs);
            // Standard input is redirected so EndFileRecording can send "q". Output and error are
            // redirected and then drained asynchronously, so full pipes do not stall ffmpeg.
            var psi = new ProcessStartInfo(ffmpegExePath, psiArgs)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
            };
            recorderProcess = Process.Start(psi);
            // An exit while expectRunning is set ends the recording, keeping the file unless it is
            // under the minimum length, and logs a report warning.
            recorderProcess.Exited += (s, e) =>
            {
                if (expectRunning)
                {
                    EndFileRecording(true);
                    Report.Warn("VideoRecording", "Video recording process crashed unexpectedly");
                }
            };
            videoTimer.Restart();
            recorderProcess.BeginOutputReadLine();
            recorderProcess.BeginErrorReadLine();

            currentVideoFile = fileName;
            expectRunning = true;
        }

        public void EndFileRecording(bool keepVideo)
        {
            // Cleared first so that the exit caused below is not reported as a crash by the Exited
            // handler.
            expectRunning = false;
            if (recorderProcess != null && !recorderProcess.HasExited)
            {
                logger.Trace(() => "FFMpeg stopping running process.");
                ThreadOps.TracedSleep(1000);
                try
                {
                    // "q" on standard input tells ffmpeg to stop and finish writing the file; if
                    // the write fails the process is killed instead.
                    recorderProcess.StandardInput.Write("q");
                    recorderProcess.StandardInput.Flush();
                }
                catch (Exception)
                {
                    try
                    {
                        recorderProcess.Kill();
                    }
                    catch
                    {
                    }
                }

                videoTimer.Stop();

                try
                {
                    // ffmpeg gets up to three seconds to finish the file before it is killed;
                    // errors here are ignored.
                    if (!recorderProcess.WaitForExit(3000))
                    {
                        recorderProcess.Kill();
                    }
                }
                catch
                {
                }
            }

            if (recorderProcess != null)
            {
                recorderProcess.Dispose();
                recorderProcess = null;
            }

            // The file is removed when the caller drops it or when the timer shows under 2000 ms.
            // For example, a 1500 ms recording is deleted even with keepVideo true.
            if (!string.IsNullOrWhiteSpace(currentVideoFile) && File.Exists(currentVideoFile) && (!keepVideo || videoTimer.ElapsedMilliseconds < MinVideoLengthMs))
            {
                logger.Trace(() => "Try to remove unneeded video file: " + currentVideoFile);
                try
                {
                    File.Delete(currentVideoFile);
                }
                catch
                {
                    // Ignore, failing gives no harm
                }
            }

            currentVideoFile = null;
        }

        public void Initialize()
        {
            // Both events use the same handler, so ffmpeg is killed whether the domain unloads or
            // the process exits.
            AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_DomainUnload;
        }

        /// <summary>
        /// Looks for ffmpeg.exe in the runtime directory, then in its parent, and returns null
        /// after logging an error if neither has it.
        /// </summary>
        private static string GetFFMpegDir()
        {
            var baseDir = AssemblyLoader.GetRanorexRuntimeDir();
            logger.Debug(() => $"Runtime dir: '{baseDir}' BinDir: '{AssemblyLoader.GetRanorexBinDir()}'");
            var exePath = Path.Combine(baseDir, FfMpegFilename);
            if (!File.Exists(exePath))
            {
                exePath = Path.Combine(Path.Combine(baseDir, ".."), FfMpegFilename);
                if (!File.Exists(exePath))
                {
                    logger.Error(() => $@"Could not find ffmpeg.exe in runtime probing directories.");
                    return null;
                }
            }
            logger.Trace(() => "FFMpeg bin path: " + exePath);

            return exePath;
        }

        private void CurrentDomain_DomainUnload(object sender, EventArgs e)
        {
            if (recorderProcess != null && !recorderProcess.HasExited)
            {
                recorderProcess.Kill();
            }
        }
    }
}
