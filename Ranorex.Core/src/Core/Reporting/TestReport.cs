/*
 * Runs the report file lifecycle: Setup resolves file name placeholders, builds the
 * ReportEnvironment, attaches a TestReportLogger to Report and captures the root activity stack,
 * and a one-shot timer then rewrites the XML data file whenever the dirty flag is set. The logger
 * turns log calls into ReportItems on the current activity, and can capture tracing screenshots
 * through a background worker and the thread pool into a small buffer that is written into a
 * module's items when it fails. At Report end the logger resolves the %X status placeholder by
 * renaming the data, view and JUnit files, makes a final write and can produce a zip. StateLock
 * guards report state, writeFilesLock guards files on disk and tracingScreenshotsLocal guards the
 * screenshot queues and counter. Process abort and console events log a user-abort error and end
 * every open activity as failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Ranorex.Core.Monitoring;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Tracing;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Core.Remote;
using Ranorex.Core.Remoting;
using Ranorex.Core.Recorder;
using Ranorex.Libs.Xml;
using System.Xml.Serialization;
using System.Linq.Expressions;
using Ranorex.Core.Reporting.JUnit;
using Ranorex.Core.Utils;
using Ranorex.Libs.Domain;

namespace Ranorex.Core.Reporting
{
    using DateTime = System.DateTime;
    using Path = System.IO.Path;
   public partial class TestReport
   {
      /// <summary>
      /// This object is used to startup/shutdown the report and reinitialize the tracingscreenshot buffer.
      /// A new report -> creation of a new reoot + clear tracingscreenshots
      /// Starting a testrun-> Clear();
      /// </summary>
      internal static readonly object StateLock = new object();

      /// <summary>
      /// User abort error message written to report
      /// </summary>
      internal static readonly string UserAbortMessage = CoreResources.TestReportUserAbortMessage;

      /// <summary>
      /// User provided function used to evaluate the final ZIP file name.
      /// </summary>
      internal static Func<string, string> EvaluateZipFilename = f => f;

      /// <summary>
      /// Diagnostics about the report machinery go to NLog, not into the report itself.
      /// </summary>
      static readonly NLog.Logger nLogger = NLog.LogManager.GetCurrentClassLogger();

      /// <summary>
      /// Null until Setup receives a file name or ReportFilename is set; most save paths return
      /// early while it is null.
      /// </summary>
      static ReportEnvironment reportEnv = null;
      /// <summary>
      /// Set by activity stack events and by failed writes, and cleared only when
      /// SaveReportInternal actually writes.
      /// </summary>
      static bool dirty = false;
      /// <summary>
      /// Starts signaled, is reset for each queued capture, and is set again when
      /// pendingWorkerTasks drops to zero; SaveLocalScreenshotBuffer waits on it.
      /// </summary>
      static ManualResetEvent traceWorkerCompleted = new ManualResetEvent(true);
      /// <summary>
      /// True only during the final save in TestReportLogger.End; it makes the data file's progress
      /// attribute empty, reports Finished to shared temp and keeps the timer from restarting.
      /// </summary>
      static bool lastWriteToReport = false;
      /// <summary>
      /// Holds at most TracingScreenshotCountLocal compressed images, oldest first; it is also the
      /// lock object for the two queues and pendingWorkerTasks.
      /// </summary>
      static LinkedList<CompressedImage> tracingScreenshotsLocal = new LinkedList<CompressedImage>();
      static TestReportLogger logger = null;
      /// <summary>
      /// Incremented once per queued item and decremented once per item in each processed batch.
      /// </summary>
      static int pendingWorkerTasks = 0;
      /// <summary>
      /// JPEG quality used when compressing tracing screenshots; the public setter clamps it to 10
      /// to 100.
      /// </summary>
      static int tracingScreenshotsQuality = 40;
      /// <summary>
      /// When set, FinalizeReport writes a suite result file pointing at the final view file path.
      /// </summary>
      static string SuiteResultFile = null;
      static VideoRecording videoRecording = new VideoRecording();
      static bool reportEnabled;
      /// <summary>
      /// One-shot timer for periodic saves; null whenever it is stopped.
      /// </summary>
      static Timer reportWriteTimer;

      /// <summary>
      /// Maps a resolved name with %X removed to the same name still containing %X, so the status
      /// can be filled in once the run has finished.
      /// </summary>
      static readonly Dictionary<string, string> tmpPlaceholderMap = new Dictionary<string, string>();
      /// <summary>
      /// Called in Setup only when a file name is given, so a replacement must be set before Setup.
      /// </summary>
      static Func<IVideoRecordingProvider> videoRecordingProviderFactory = () => new FfMpegVideoRecordingProvider();
      static ReportLevel minimumJUnitReportLevel = ReportLevel.Error;

      /// <summary>
      /// Items waiting for a screenshot, split by whether they belong to a mobile element, so each
      /// batch gets a capture from the matching source.
      /// </summary>
      static readonly List<ReportItem> queuedMobileItems = new List<ReportItem>();
      static readonly List<ReportItem> queuedNoneMobileItems = new List<ReportItem>();
      /// <summary>
      /// Runs screenshot captures in Background mode, away from the thread that logged the item.
      /// </summary>
      static readonly BackgroundJobQueueWorker captureWorker = new BackgroundJobQueueWorker("ScreenshotWorker");
      /// <summary>
      /// Serializes data file writes, JUnit writes and the status renames, so a rename never meets
      /// a half-written file.
      /// </summary>
      static readonly object writeFilesLock = new object();

      /// <summary>
      /// Hooks console and process abort events so that an interrupted run still gets an abort
      /// message and a final write.
      /// </summary>
      static TestReport()
      {
         ConsoleHandler.ConsoleEvent += ConsoleHandler_ConsoleEvent;
         ProcessAbortListener.Aborted += ProcessAbortListener_Aborted;
      }

      /// <summary>
      /// Specifies the time interval at which the report is written to file.
      /// Setting the interval to 0 disables the automatic write behavior.
      /// Only relevant for test suites (test cases will ignore this).
      /// </summary>
      public static Duration ReportWriteInterval { get; set; } = new Duration(30 * 1000);

      /// <summary>
      /// \brief Provides access to video report object
      /// </summary>
      public static VideoRecording VideoRecording => videoRecording;

      /// <summary>
      /// EnableTracingScreenshots defines whether screenshots should be taken and saved as tracing picutres.
      /// </summary>
      public static bool EnableTracingScreenshots { get; set; } = true;

      /// <summary>
      /// MinimumJUnitReportLevel defines the minimum report level to be included in the junit report.
      /// Default: Error
      /// </summary>
      public static ReportLevel MinimumJUnitReportLevel
      {
         // Returns the higher of the stored level and Report.MinimumReportLevel.
         get { return minimumJUnitReportLevel >= Report.MinimumReportLevel ? minimumJUnitReportLevel : Report.MinimumReportLevel; }
         set { minimumJUnitReportLevel = value; }
      }

      /// <summary>
      /// \brief This value defines whether the module screenshots are captured in the background or in the forground.
      /// \n\n Set this value to TestReport.ScreenshotMode.Background for faster test execution times (module screenshots are captured in a thread and rendered in parallel).
      /// \n\n Set this value to TestReport.ScreenshotMode.Foreground if charsets in screenshots are not displayed correctly. E.g.: Asian language chars, welcome \<0325\>  instead of welcome "十
      /// </summary>
      public static ScreenshotMode TracingScreenshotMode { get; set; } = ScreenshotMode.Background;

      /// <summary>
      /// Ranorex report screenshot quality. This value defines the overall quality of the jpeg images.
      /// \n Values range from 10 to 100. Where 10 is the worst quality and smallest image size and 100 the best quality and the biggest image size. Default is 40.
      /// </summary>
      public static int TracingScreenshotQuality
      {
         get { return tracingScreenshotsQuality; }
         // Values are clamped, so 150 becomes 100, 5 becomes 10 and 55 is kept.
         set { tracingScreenshotsQuality = Math.Max(Math.Min(value, 100), 10); }
      }

      /// <summary>
      /// Gets or sets the path to which the next report run is saved.\n\n "\" is converted to "_"\n and "::" is converted to "."\n where useful.
      /// </summary>
      [Obsolete("Use TestReport.ReportEnvironment to access report files.")]
      public static string ReportFilename
      {
         // Reads the view file name from the environment, or null when none is configured.
         get { return reportEnv == null ? null : reportEnv.ReportViewFileName; }
         set
         {
            // A null or empty value removes the environment, after which timed saves stop writing.
            if (string.IsNullOrEmpty(value))
            {
               reportEnv = null;
            }
            else
            {
               // Builds the environment from the view file name, passing String.Empty as the
               // custom files location.
               reportEnv = ReportEnvironment.CreateFromViewFilename(value, string.Empty);
            }
         }
      }

      /// <summary>
      /// Gets the file paths of the report in the current configuration.
      /// </summary>
      public static ReportEnvironment ReportEnvironment
      {
         get { return reportEnv; }
         private set { reportEnv = value; }
      }

      /// <summary>
      /// Width of the thumbnail images written to the report.
      /// </summary>
      public static int ThumbImageWidth { get; private set; } = 150;

      /// <summary>
      /// Maximum number of tracing screenshots kept in the local buffer.
      /// </summary>
      public static int TracingScreenshotCountLocal { get; set; } = 3;

      /// <summary>
      /// Read at the end of the run by CreateZippedReportIfNeeded.
      /// </summary>
      internal static bool ZipReport { get; set; }

      /// <summary>
      /// Controls both the JUnit write in SaveReportFile and the JUnit rename in
      /// UpdateStatusPlaceholders.
      /// </summary>
      internal static bool ShouldCreateJUnitReport { get; set; }

      internal static bool AddTestIdToJUnitReport { get; set; }

      internal static bool ShowJUnitErrAfterStdOut { get; set; }

      /// <summary>
      /// Its assembly location is recorded as the current process in the shared temp report
      /// information; the entry assembly is used when it is unset.
      /// </summary>
      internal static Type ContainerType { get; set; }

      /// <summary>
      /// Becomes true once any name containing %X has been resolved, and only then does
      /// UpdateStatusPlaceholders rename files.
      /// </summary>
      static bool HasStatusPlaceholders
      {
         get { return tmpPlaceholderMap.Count != 0; }
      }

      /// <summary>
      /// This method clears the activity stack of the report.
      /// </summary>
      public static void Clear()
      {
         // Does nothing before Setup has captured a stack.
         if (rootActivityStack != null) rootActivityStack.ClearInternal();
      }

      /// <summary>
      /// This method saves the tracing screenshot buffer to the report items of the current module.
      /// </summary>
      public static void SaveLocalScreenshotBuffer()
      {
         // Only acts when the captured stack's current activity is a module; otherwise the buffer
         // is neither written nor cleared.
         TestModuleActivity mod = rootActivityStack.CurrentActivity as TestModuleActivity;
         if (mod != null)
            SaveLocalScreenshotBuffer(mod);
      }

      // Initializes the report engine.
      public static void Setup(ReportLevel minLevel, string fileName, bool logToConsole, bool enableTracingScreenshots, Duration writeInterval)
      {
         // Delegates with String.Empty as the custom location and with an immediate first save.
         Setup(minLevel, fileName, logToConsole, enableTracingScreenshots, writeInterval, String.Empty);
      }

      public static void Setup(ReportLevel minLevel,
                               string fileName,
                               bool logToConsole,
                               bool enableTracingScreenshots,
                               Duration writeInterval,
                               string customReportFileLocation)
      {
         Setup(minLevel, fileName, logToConsole, enableTracingScreenshots, writeInterval, customReportFileLocation, true);
      }

      // NOTE: Please keep in sync with TestSuiteContainer.TestReportBootstrapper.ReportSetup()
      public static void Setup(ReportLevel minLevel, string fileName, bool logToConsole)
      {
         // Keeps the current EnableTracingScreenshots and ReportWriteInterval values.
         Setup(minLevel, fileName, logToConsole, EnableTracingScreenshots, ReportWriteInterval, String.Empty);
      }

      // NOTE: Please keep in sync with TestSuiteContainer.TestReportBootstrapper.ReportSetup()
      public static void Setup(ReportLevel minLevel, string fileName, bool logToConsole, string customReportFileLocation)
      {
         Setup(minLevel, fileName, logToConsole, EnableTracingScreenshots, ReportWriteInterval, customReportFileLocation);
      }

      /// <summary>
      /// Checks only the time-based placeholders %T, %Y, %M and %D, not %S, %H, %R, %L or %X.
      /// </summary>
      public static bool HasTimePlaceholders(string path)
      {
         return path.Contains("%T") || path.Contains("%Y") || path.Contains("%M") || path.Contains("%D");
      }

      // Saves the report immediately.
      public static void SaveReport()
      {
         // Writes only when the dirty flag is set and an environment and root exist.
         SaveReportInternal();
      }

      public static void SetVideoRecordingProviderFactory(Func<IVideoRecordingProvider> factory)
      {
         // Takes effect at the next Setup that has a file name.
         videoRecordingProviderFactory = factory;
      }

      /// <summary>
      /// Waits up to TraceWorkerTimeout, ten seconds, for pending captures; on timeout no
      /// screenshots are attached, but the buffer is still cleared. Items whose screenshot has
      /// already been evicted from the buffer receive null.
      /// </summary>
      internal static void SaveLocalScreenshotBuffer(Activity mod)
      {
         // The screenshot worker could be waiting for the lock.
         // Therefore tracingScreenshotsLocal.Clear and pendingWorkerTasks=0 might happen before the screenshot is added to the list,
         // which results in zombie screenshots
         if (EnableTracingScreenshots && mod != null && traceWorkerCompleted.WaitOne(TraceWorkerTimeout, false))
         {
            // StateLock is held so the module's child list is not changed by AppendReportItem
            // while it is being enumerated.
            lock (StateLock)
            {
               lock (tracingScreenshotsLocal)
               {
                  foreach (IReportItem refItem in mod.Children)
                  {
                     ReportItem item = refItem as ReportItem;
                     if (item != null)
                     {
                        item.SaveScreenshot(GetTracingScreenshot(item));
                     }
                  }
               }
            }
         }

         // Runs in every case, so a later module never reuses screenshots from this one.
         ClearTracingScreenshots();
      }

      internal static void SetupDefault()
      {
         // Uses the default format string and current settings, with no custom location and no
         // immediate first save.
         Setup(Report.MinimumReportLevel,
               ReportSettings.Defaults.ReportFormatString,
               true,
               EnableTracingScreenshots,
               ReportWriteInterval,
               null,
               false);
      }

      /// <summary>
      /// Replaces placeholders with values from the current suite and the timestamp; for example,
      /// at 14:05:09 "%S_%T" with suite "Login" becomes "Login_140509". Without a current suite, %S
      /// falls back to "TestSuite" and %R and %L to "Default".
      /// </summary>
      internal static string ResolvePlaceholders(string fileName, DateTime timestamp)
      {
         string retVal = fileName;

         retVal = retVal.Replace("%S", TestSuite.Current != null ? StringTools2.FixName(TestSuite.Current.Name) : "TestSuite");
         retVal = retVal.Replace("%T", timestamp.ToString("HHmmss"));
         retVal = retVal.Replace("%Y", timestamp.ToString("yyyy"));
         retVal = retVal.Replace("%M", timestamp.ToString("MM"));
         retVal = retVal.Replace("%D", timestamp.ToString("dd"));
         retVal = retVal.Replace("%H", Environment.MachineName);
         // %R and %L pass through FixName just like the suite name.
         retVal = retVal.Replace("%R", TestSuite.Current != null ? StringTools2.FixName(TestSuite.Current.SelectedRunConfig.Name) : "Default");
         retVal = retVal.Replace("%L", TestSuite.Current != null ? StringTools2.FixName(TestSuite.Current.RunLabel ?? "Default") : "Default");

         // Scrap the %X at this point and keep a local refernce for late resolution
         if (retVal.Contains("%X"))
         {
            // For example, "rep_%X.rxlog" returns "rep_.rxlog", and the map stores "rep_.rxlog"
            // pointing to "rep_%X.rxlog" for LateResolvePlaceholders.
            string lateName = retVal.Replace("%X", "");
            tmpPlaceholderMap[lateName] = retVal;

            return lateName;
         }

         return retVal;
      }

      internal static string ResolvePlaceholders(string fileName)
      {
         // Uses the root activity's begin time, so every resolve in one run gives the same time
         // values.
         return ResolvePlaceholders(fileName, GetCurrentTimeStamp());
      }

      /// <summary>
      /// Looks up the full name first, then only the file name; for example, "dir\rep_.rxlog" with
      /// status Failed finds the key "rep_.rxlog" and returns "dir\rep_Failed.rxlog".
      /// </summary>
      internal static string LateResolvePlaceholders(string filename, string statusValue)
      {
         if (tmpPlaceholderMap.ContainsKey(filename))
         {
            return tmpPlaceholderMap[filename].Replace("%X", statusValue);
         }
         else
         {
            // try to lookup just the filename and resolve the dir path externals
            string filenameonly = Path.GetFileName(filename);
            string dir = Path.GetDirectoryName(filename);

            if (tmpPlaceholderMap.ContainsKey(filenameonly))
            {
               string retVal = tmpPlaceholderMap[filenameonly].Replace("%X", statusValue);
               return Path.Combine(dir, retVal);
            }
            else
            {
               // A name that was never resolved with %X is returned unchanged.
               return filename;
            }
         }
      }

      internal static void ClearTracingScreenshots()
      {
         lock (tracingScreenshotsLocal)
         {
            // Locked because the thread pool adds to the buffer concurrently in
            // ProcessTraceScreenshot.
            tracingScreenshotsLocal.Clear();
         }
      }


      /// <summary>
      /// Returns the current ReportTimeOption from the TestSuite
      /// </summary>
      internal static ReportTimeOption GetReportTimeOption()
      {
         ITestSuite suite = TestSuite.Current;
         // Without a current suite, times are relative to the suite start time.
         if (suite == null) return ReportTimeOption.RelativeToTestSuiteStartTime;
         return suite.ReportSettings.ReportTime;
      }

      #region escaping

      internal static string EscapeMessage(string message)
      {
         return EscapeMessage(message, false);
      }

      /// <summary>
      /// Null or empty input gives an empty string; otherwise the text is HTML-encoded and each
      /// CRLF becomes a break, while a lone LF is left as it is.
      /// </summary>
      static string EscapeMessage(string message, bool appendBreak)
      {
         if (string.IsNullOrEmpty(message))
         {
            return string.Empty;
         }

         message = HttpUtil.HtmlEncode(message).Replace("\r\n", "<br/>");
         if (appendBreak)
         {
            // The trailing break separates the message from image anchors appended after it in
            // CreateHtmlMessageFromData.
            message += "<br/>";
         }

         return message;
      }
      #endregion


      internal static void SetSuiteResultFile(string fileName)
      {
         // Read by FinalizeReport when the report is finalized.
         SuiteResultFile = fileName;
      }

      /// <summary>
      /// Stops video recording, writes the abort into the report and then signals a graceful exit;
      /// any exception is logged so the abort handler itself never throws.
      /// </summary>
      private static void ProcessAbortListener_Aborted(object sender, EventArgs e)
      {
         // aborted
         try
         {
            videoRecording?.Shutdown();
            SaveReportWithUserAbort();
            Ranorex.Libs.Services.Locator.GetInstance<ILifecycleService>()?.RaiseGracefulExit();
         }
         catch (Exception refEx)
         {
            nLogger.Error(() => $"Error during report Abort cleanup: {refEx}");
         }
      }

      /// <summary>
      /// Forwards console events to ProcessAbortListener; setting Handled to false leaves the
      /// console event to its default handling.
      /// </summary>
      private static void ConsoleHandler_ConsoleEvent(object sender, ConsoleHandler.ConsoleEventArgs e)
      {
         try
         {
            ProcessAbortListener.AbortingProcess();
         }
         catch (Exception refEx)
         {
            nLogger.Error(() => $"Error during report console cleanup: {refEx}");
         }

         e.Handled = false;

         GC.Collect();
      }

      /// <summary>
      /// This method writes the user abort message to the current activity. 
      /// Otherwise all data that was logged since the last reporting interval would be lost.
      /// </summary>
      private static void SaveReportWithUserAbort()
      {
         // Does nothing before Setup has captured a stack.
         if (rootActivityStack != null)
         {
            lock (StateLock)
            {
               // Try to get the current module activity
               Activity currentActivity = GetActivity<TestModuleActivity>(rootActivityStack);
               if (currentActivity == null)
               {
                  currentActivity = rootActivityStack.CurrentActivity;
               }

               // If we have a current activity, log the user abort error message
               if (currentActivity != null)
               {
                  // Goes through AppendReportItem, which takes StateLock again; this is allowed
                  // because the lock is reentrant for the same thread.
                  AppendReportItem(
                     ReportLevel.Error,
                     "Module",
                     UserAbortMessage,
                     false, null, false, rootActivityStack);

                  // Failing the chosen activity makes the abort visible even if End below would
                  // not otherwise change its status.
                  currentActivity.Status = ActivityStatus.Failed;
               }

               // Assure all activities that the user abort ReportItem was reported
               for (Activity activity = rootActivityStack.CurrentActivity; activity != null; activity = activity.Parent)
               {
                  activity.End(ActivityStatus.Failed);
               }
            }

            Report.End();
         }
      }

      /// Resolves the status placeholders and writes the suite result file.
      /// NOTE: A lock(StateLock) must be acquired before calling this method.
      static string FinalizeReport(ActivityStatus activityStatus)
      {
         // Returns the final view path, null when renaming is impossible, or the original path
         // when no status placeholder exists.
         string reportViewFile = UpdateStatusPlaceholders(activityStatus);
         if (SuiteResultFile != null)
         {
            // The result file records the view file name after any status rename.
            var suiteResult = TestSuiteResultFile.Create(SuiteResultFile);
            suiteResult.ReportFileName = reportViewFile;
            suiteResult.Write();
         }
         return reportViewFile;
      }

      /// <summary>
      /// Taken under StateLock so it pairs with the check and reset of dirty in SaveReportInternal.
      /// </summary>
      static void SetDirty()
      {
         lock (StateLock)
         {
            dirty = true;
         }
      }

      static void CaptureTraceScreenshot(ReportItem refItem)
      {
         // Nothing is queued when screenshots are disabled or when no report with a name is
         // configured.
         if (!EnableTracingScreenshots || ReportEnvironment == null || string.IsNullOrEmpty(ReportEnvironment.ReportName)) return;

         using (new Tracing.PerfTimerContext())
         {
            // The flag picks the queue here and the capture source in PrepareTracingScreenshot.
            var isMobileItem = MobileScreenshotHelper.IsMobilePath(refItem);
            lock (tracingScreenshotsLocal)
            {
               if (isMobileItem)
               {
                  queuedMobileItems.Add(refItem);
               }
               else
               {
                  queuedNoneMobileItems.Add(refItem);
               }

               // The event is reset and the counter raised before capture starts, so
               // SaveLocalScreenshotBuffer waits even while the job has not yet run.
               traceWorkerCompleted.Reset();
               pendingWorkerTasks++;
            }

            if (TracingScreenshotMode == ScreenshotMode.Background)
            {
               // Background mode returns at once and leaves the capture to the worker; Foreground
               // mode captures on the logging thread.
               captureWorker.Enqueue((BackgroundJobContext c) => PrepareTracingScreenshot(refItem, isMobileItem));
            }
            else if (TracingScreenshotMode == ScreenshotMode.Foreground)
            {
               PrepareTracingScreenshot(refItem, isMobileItem);
            }
         }

         // Records how long queuing or capturing took, tagged with the screenshot mode.
         Tracing.PerfTracing.TraceMisc(Tracing.PerfTimerContext.LatestInterval, "screenshot-trace", TracingScreenshotMode.ToString());
      }

      static void PrepareTracingScreenshot(ReportItem refItem, bool isMobileItem)
      {
         lock (tracingScreenshotsLocal)
         {
            // Each job takes the whole queue as one batch, so a job finding both queues empty
            // knows an earlier job already covered its item.
            if (queuedMobileItems.Count == 0 && queuedNoneMobileItems.Count == 0) return;
         }

         Bitmap img = null;
         if (isMobileItem)
         {
            // The helper may ask for a root screenshot; on a remote root, that capture replaces
            // the helper's image when it is not null.
            var screenshot = MobileScreenshotHelper.GetMobileScreenshot(refItem, out var captureRootScreenshot);
            if (captureRootScreenshot && Ranorex.Core.Remote.Service.RemotePluginService.Instance.IsCurrentRootARemote)
            {
               var rImg = (Host.Current.Element.FlavorElement as IRemoteElement).CaptureRootScreenshot();
               if (rImg is not null)
               {
                  screenshot = rImg;
               }
            }

            if (screenshot == null)
            {
               // Without an image, the queued items stay queued and are taken by the next capture
               // batch.
               return;
            }
            img = screenshot;
         }
         else if (Ranorex.Core.Remote.Service.RemotePluginService.Instance.IsCurrentRootARemote)
         {
            // A remote root is captured through its remote element instead of the local desktop.
            img = (Host.Current.Element.FlavorElement as IRemoteElement).CaptureRootScreenshot();
         }
         else
         {
            // Captures the screen under the mouse and draws the cursor in screen-local
            // coordinates; for example, a screen at Left 1920 and a mouse at X 2000 give X 80.
            var mousePos = Mouse.Position;
            var screen = System.Windows.Forms.Screen.FromPoint(mousePos);
            var screenMousePos = mousePos;
            screenMousePos.Offset(-screen.Bounds.Left, -screen.Bounds.Top);
            img = Imaging.CaptureDesktopImage(screen.Bounds);
            using (var g = Graphics.FromImage(img))
            {
               var cursor = Mouse.Cursor;
               var cdst = new Rectangle(screenMousePos.X, screenMousePos.Y, cursor.Size.Width, cursor.Size.Height);
               cursor.Draw(g, cdst);
            }
         }

         lock (tracingScreenshotsLocal)
         {
            // The batch is the queue matching this item's kind, copied before clearing so later
            // items start a new batch.
            List<ReportItem> refList = isMobileItem ? queuedMobileItems : queuedNoneMobileItems;
            // Compression runs on the thread pool, so the capture worker is free for the next
            // capture.
            ThreadPool.QueueUserWorkItem(ProcessTraceScreenshot, new object[] {img, new List<ReportItem>(refList)});
            refList.Clear();
         }
      }

      /// <summary>
      /// Compresses the image, adds it to the buffer and links it to each item in the batch,
      /// counting each item down.
      /// </summary>
      static void ProcessTraceScreenshot(object state)
      {
         List<ReportItem> workFinishedList = (List<ReportItem>)(((object[])state)[1]);
         CompressedImage compressedImage = null;
         // The bitmap is disposed once compression ends, whether it succeeded or not.
         using (Bitmap img = (Bitmap)(((object[])state)[0]))
         {
            try
            {
               compressedImage = new CompressedImage(img, System.Drawing.Imaging.ImageFormat.Jpeg, tracingScreenshotsQuality);
            }
            catch (Exception ex)
            {
               // On failure the items get no screenshot, but they are still counted down below, so
               // waiters are released.
               nLogger.Error(() => $"Failed to generate JPEG compressed image. {ex}");
            }
         }

         lock (tracingScreenshotsLocal)
         {
            foreach (ReportItem refItem in workFinishedList)
            {
               if (compressedImage != null)
               {
                  // remove the first picture from the list if we exceed the limit of maximum pictures
                  if (tracingScreenshotsLocal.Count >= TracingScreenshotCountLocal)
                  {
                     tracingScreenshotsLocal.RemoveFirst();
                  }
                  // enqueue as the last screenshot, this screenshot is possible based upon the previous changes to the report item 
                  tracingScreenshotsLocal.AddLast(compressedImage);
                  // The item keeps only the image's Guid; GetTracingScreenshot later resolves it
                  // against the buffer.
                  refItem.ScreenshotGuid = compressedImage.Guid;
               }

               // The counter never goes below zero, and the event is set once no capture is
               // pending.
               if (pendingWorkerTasks > 0)
               {
                  pendingWorkerTasks--;
               }

               if (pendingWorkerTasks == 0)
               {
                  traceWorkerCompleted.Set();
               }
            }
         }
      }

      /// <summary>
      /// Linear search of the buffer by Guid; returns null when the item has no Guid or its image
      /// has been evicted; callers hold the buffer lock.
      /// </summary>
      static CompressedImage GetTracingScreenshot(ReportItem ri)
      {
         string guid = ri.ScreenshotGuid;
         if (guid == null) return null;
         foreach (CompressedImage screenshot in tracingScreenshotsLocal)
         {
            if (screenshot.Guid == guid)
               return screenshot;
         }
         return null;
      }

      private static void ReportWriteCallback(object state)
      {
         // Stops the timer first and starts a stopwatch, so the time spent saving is subtracted
         // from the next delay.
         SafeWatch sw = EndTimer(false);
         lock (StateLock)
         {
            try
            {
               SaveReportInternal();
            }
            catch (Exception refEx)
            {
               nLogger.Error(() => $"Saving report failed. {refEx}");
            }
            finally
            {
               // Restarts in finally, so one failed save does not stop later timed saves.
               StartTimer(sw);
            }
         }
      }

      /// <summary>
      /// Stops the timer, then under Report.SyncRoot applies settings, builds the environment,
      /// attaches the logger, subscribes to stack events and captures the root stack, and finally
      /// restarts the timer.
      /// </summary>
      private static void Setup(ReportLevel minLevel,
                                string fileName,
                                bool logToConsole,
                                bool enableTracingScreenshots,
                                Duration writeInterval,
                                string customReportFileLocation,
                                bool saveImmediately)
      {
         SafeWatch sw = EndTimer(true);
         lock (Report.SyncRoot)
         {
            lastWriteToReport = false;
            ReportWriteInterval = writeInterval;
            EnableTracingScreenshots = enableTracingScreenshots;

            // The logger is attached only once per process, so repeated Setup calls do not
            // duplicate report items.
            if (logger == null)
            {
               logger = new TestReportLogger();
               Report.AttachLogger(logger);
            }

            // isFileNameEmpty is true when fileName has text; only then is the report enabled, the
            // environment created and video initialized.
            bool isFileNameEmpty = !String.IsNullOrEmpty(fileName);

            if (isFileNameEmpty)
            {
               reportEnabled = true;
               // Placeholders are resolved before making the path absolute, and the target
               // directory is created so the first save can write.
               string filename = Path.GetFullPath(ResolvePlaceholders(fileName));
               Directory.CreateDirectory(Path.GetDirectoryName(filename));
               ReportEnvironment = ReportEnvironment.Create(filename,
                                                            Path.GetDirectoryName(filename),
                                                            customReportFileLocation);
               // The default zip name is taken once and wrapped so that EvaluateZipFilename is
               // applied whenever the name is requested.
               var defaultZipFileName = ReportEnvironment.GetZipReportFileName();
               ReportEnvironment.GetZipReportFileName = () => EvaluateZipFilename(defaultZipFileName);
            }

            Report.SetupInternal(minLevel, null, logToConsole, false);
            // Clears the screenshot buffer and marks the report dirty, so the first save writes a
            // fresh file.
            ClearTracingScreenshots();
            SetDirty();

            // Handlers are removed before being added, so repeated Setup calls never register them
            // twice.
            ActivityStack.Instance.BeginActivity -= ActivityStack_ActivityChanged;
            ActivityStack.Instance.UpdateActivity -= ActivityStack_ActivityChanged;
            ActivityStack.Instance.EndActivity -= ActivityStack_ActivityChanged;

            ActivityStack.Instance.BeginActivity += ActivityStack_ActivityChanged;
            ActivityStack.Instance.UpdateActivity += ActivityStack_ActivityChanged;
            ActivityStack.Instance.EndActivity += ActivityStack_ActivityChanged;

            // Capturing the stack enables storing in AppendReportItem and makes Clear and
            // SaveReportWithUserAbort effective.
            rootActivityStack = ActivityStack.Instance;
            root = rootActivityStack.RootActivityInternal;

            // Save empty data file so exception logger can save its entries.
            if (saveImmediately) SaveReportInternal();

            if (isFileNameEmpty)
            {
               // Video output goes into the environment's video folder with the configured
               // provider.
               IVideoRecordingProvider provider = videoRecordingProviderFactory();
               videoRecording.Initialize(ReportEnvironment.GetVideoFolder(), provider);
            }
            // The stopwatch from EndTimer covers setup time, so the first timed save comes one
            // interval after setup began.
            StartTimer(sw);
         }
      }

      /// <summary>
      /// Schedules a one-shot save after the interval minus elapsed time, at least 1000 ms; for
      /// example, 30000 ms with 2500 ms elapsed gives 27500 ms, and 40000 ms elapsed gives 1000 ms.
      /// </summary>
      static void StartTimer(SafeWatch sw)
      {
         lock (StateLock)
         {
            if (reportWriteTimer != null)
            {
               EndTimer(false);
               nLogger.Fatal(() => "Report state is broken: The 'reportWriteTimer' should be null when TestReport.StartTimer is called.");
            }

            // No timer is created when the interval is zero or during the final write.
            if (ReportWriteInterval.Milliseconds > 0 && !lastWriteToReport)
            {
               reportWriteTimer = new Timer(ReportWriteCallback, null, Math.Max(ReportWriteInterval.Milliseconds - sw.ElapsedMilliseconds, 1000), -1);
            }
         }
      }

      /// <summary>
      /// Disposes any running timer, first disabling it when triggerNow is true, and returns a new
      /// stopwatch for StartTimer.
      /// </summary>
      static SafeWatch EndTimer(bool trigerNow)
      {
         lock (StateLock)
         {
            if (reportWriteTimer != null)
            {
               if (trigerNow)
               {
                  reportWriteTimer.Change(-1, -1);
               }
               reportWriteTimer.Dispose();
               reportWriteTimer = null;
            }
            return SafeWatch.StartNew();
         }
      }

      static DateTime GetCurrentTimeStamp()
      {
         // The root's begin time keeps placeholder times stable within one run; the current time
         // is used only without a root.
         RootActivity root = ActivityStack.Instance.RootActivityInternal;
         if (root != null)
         {
            return root.BeginTime;
         }
         else
         {
            return DateTime.Now;
         }
      }

      /// Moves the current report output file to new name that has the finish status directly after the test suite name.
      /// This step is necessary to ensure report files get stored in custom test main structure the correct way.
      /// NOTE: A lock(stateLock) must be acquired before calling this method.
      static string UpdateStatusPlaceholders(ActivityStatus status)
      {
         // Without an environment there is nothing to rename, so null is returned.
         if (ReportEnvironment == null)
         {
            return null;
         }

         string originalFilePath = ReportEnvironment.ReportViewFilePath;
         if (!HasStatusPlaceholders)
         {
            return originalFilePath;
         }

         // The expression is the view path with %X replaced by the status name; Path.Combine below
         // returns it unchanged when it is already rooted.
         var expression = LateResolvePlaceholders(originalFilePath, status.ToString());
         try
         {
            var viewFileName = ReportEnvironment.ReportViewFilePath;
            var viewFileNameWithStatus = Path.Combine(ReportEnvironment.ReportFileDirectory, expression);

            var dataFileName = ReportEnvironment.ReportDataFilePath;
            // The data file name is the expression followed by the data file extension.
            var dataFileNameWithStatus = Path.Combine(ReportEnvironment.ReportFileDirectory, $"{expression}.{FileExtensions.ReportDataExtension}");

            var jUnitReportFileName = string.Empty;
            var jUnitViewFileName = string.Empty;
            if (ShouldCreateJUnitReport)
            {
               jUnitReportFileName = Path.Combine(ReportEnvironment.ReportFileDirectory, $"{expression}.junit.{FileExtensions.JUnitReportExtension}");
               // The JUnit source name is built from the current view file path, the same pattern
               // SaveJUnitReportIfNeeded writes.
               jUnitViewFileName = Path.Combine(ReportEnvironment.ReportFileDirectory, $"{viewFileName}.junit.{FileExtensions.JUnitReportExtension}");
            }

            lock (writeFilesLock)
            {
               // A missing data or view file stops the rename and returns null; a missing JUnit
               // file is only logged.
               if (!File.Exists(dataFileName))
               {
                  nLogger.Fatal(() => "ResolveStatusPlaceholder: Cannot find data file to move. Filename: " + dataFileName);
                  return null;
               }
               if (!File.Exists(viewFileName))
               {
                  nLogger.Fatal(() => "ResolveStatusPlaceholder: Cannot find view file to move. Filename: " + viewFileName);
                  return null;
               }

               if (ShouldCreateJUnitReport && !File.Exists(jUnitViewFileName))
               {
                  nLogger.Error(() => "ResolveStatusPlaceholder: Cannot find view file to move. Filename: " + jUnitViewFileName);
               }

               // Unobstructively move data files
               if (File.Exists(dataFileNameWithStatus))
               {
                  // Any existing target is deleted first, because File.Move fails when the
                  // destination exists.
                  File.Delete(dataFileNameWithStatus);
               }
               File.Move(dataFileName, dataFileNameWithStatus);

               // Unobstructively move view file
               if (File.Exists(viewFileNameWithStatus))
               {
                  File.Delete(viewFileNameWithStatus);
               }
               File.Move(viewFileName, viewFileNameWithStatus);

               // The JUnit file is moved only when it exists, so a missing JUnit file does not
               // block the rest.
               if (File.Exists(jUnitViewFileName))
               {
                  if (File.Exists(jUnitReportFileName))
                  {
                     File.Delete(jUnitReportFileName);
                  }
                  File.Move(jUnitViewFileName, jUnitReportFileName);
               }
            }

            // update file environment
            ReportEnvironment = ReportEnvironment.CreateFromViewFilename(viewFileNameWithStatus, ReportEnvironment.CustomFilesDirectory);

            // Shared temp is told where the renamed data file now lives.
            SaveReportInformationToSharedTemp(ReportEnvironment.ReportDataFilePath, ReportType.InProgress);
            return viewFileNameWithStatus;
         }
         catch (Exception ex)
         {
            nLogger.Error(() => "Could not resolve report status placeholders. " + ex);
            // On any error the original path is returned, and files already moved stay where they
            // are.
            return originalFilePath;
         }
      }

      /// Saves the report to file if required.
      static void SaveReportInternal()
      {
         lock (StateLock)
         {
            // A missing environment or root is logged as broken only when the report is enabled
            // and this is not the final write.
            if (ReportEnvironment == null || root == null)
            {
               if (!lastWriteToReport && reportEnabled)
               {
                  nLogger.Fatal(() => "Report state is broken: The 'root' and ReportEnvironment should not be null before the last save.");
               }

               return;
            }

            if (dirty)
            {
               // The overall result is computed right before printing, so the file reflects the
               // latest statuses.
               root.CalculateOverallResult();
               dirty = false;
               SaveReportFile();
            }
         }
      }

      /// <summary>
      /// Ten seconds, used by SaveLocalScreenshotBuffer when waiting for pending captures.
      /// </summary>
      const int TraceWorkerTimeout = 10 * 1000;


      /// Saves the data file to disk.
      static void SaveReportFile()
      {
         try
         {
            // The XML is written to the temporary data path while holding writeFilesLock.
            string tmpName = ReportEnvironment.ReportDataTmpFilePath;
            string datName = ReportEnvironment.ReportDataFilePath;

            // save report data
            lock (writeFilesLock)
            {
               using (var fileStream = new FileStream(tmpName, FileMode.Create, FileAccess.Write, FileShare.None, 256 * 1024))
               {
                  XmlPrinter printer = XmlPrinter.BeginDocument(new StreamWriter(fileStream, StringTools.SafeUtf8Encoding, 64 * 1024), true);
                  printer.TagOpen("report");
                  // Timed writes carry InProgress; the final write leaves the attribute empty.
                  printer.Attribute("progress", lastWriteToReport ? string.Empty : ReportType.InProgress.ToString());
                  printer.Print(((IReportItemPrintable)root).Printable);
                  printer.TagClose();
                  printer.CompleteDocument();
               }

               ReportEnvironment.SaveExternals();
               SaveReportInformationToSharedTemp(datName, lastWriteToReport ? ReportType.Finished : ReportType.InProgress);

               // JUnit output is written only when a suite activity can be found.
               if (CurrentTestSuiteActivity != null)
                  SaveJUnitReportIfNeeded();
            }
         }
         catch (Exception ex)
         {
            lock (StateLock)
            {
               // A failed write sets dirty again, so the next timer tick retries.
               dirty = true;
            }

            nLogger.Error(() => "Failed to save report to file. " + ex);
         }
      }

      private static void SaveJUnitReportIfNeeded()
      {
         if (!ShouldCreateJUnitReport)
            return;

         try
         {
            // The file name is the report name and extension followed by ".junit." and the JUnit
            // extension, the name UpdateStatusPlaceholders later moves.
            using (var  fileStream = new FileStream(Path.Combine(ReportEnvironment.ReportFileDirectory, $"{ReportEnvironment.ReportName}.{ReportEnvironment.ReportExtension}.junit.{FileExtensions.JUnitReportExtension}"),
               System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
            {
               XmlWriterSettings settings = new XmlWriterSettings
               {
                  Encoding = StringTools.SafeUtf8Encoding,
                  CloseOutput = true,
                  NewLineChars = "\r\n",
                  NewLineOnAttributes = true,
                  Indent = true,
                  IndentChars = "\t"
               };

               using (XmlWriter xmlWriter = XmlWriter.Create(fileStream, settings))
               {
                  // create report writer from data root activity
                  IXmlWritable junitWriter = JUnitReportWriter.CreateWritable(root);
                  // write junit xml file
                  junitWriter.WriteXml(xmlWriter);
               }
            }
         }
         catch (Exception ex)
         {
            lock (StateLock)
            {
               // Failure marks the report dirty, so the next save retries both files.
               dirty = true;
            }

            nLogger.Error(() => "Failed to save jUnit report to file. " + ex);
         }
      }

      /// NOTE: A lock(stateLock) must be acquired before calling this method.
      static void SaveReportInformationToSharedTemp(string reportDataFileName, ReportType reportType)
      {
         lock (StateLock)
         {
            try
            {
               // Logs an InProgress notice that arrives after finalization, but still appends it.
               if (lastWriteToReport && reportType == ReportType.InProgress)
               {
                  nLogger.Error(() => "The reportType value InProgress is invalid after the report has been finalized");
               }

               // Uses the container type's assembly location, falling back to the entry assembly;
               // without either, nothing is appended.
               var process = ContainerType?.Assembly.Location ?? Assembly.GetEntryAssembly()?.Location;
               var reportFileInformation = new ReportFileInformation
               {
                  ReportType = reportType.ToString(),
                  TimeStamp = DateTime.Now,
                  ReportFilePath = reportDataFileName,
                  CurrentProcess = process
               };

               if (reportFileInformation.CurrentProcess == null)
               {
                  nLogger.Error(() => "Failed to save save report last write information to shared temp. Unable to determine test suite contianer assembly.");
                  return;
               }

               TestReportFileQueue.Append(reportFileInformation);
            }
            catch (Exception ex)
            {
               nLogger.Error(() => "Failed to save save report last write information to shared temp. " + ex);
            }
         }
      }

      /// <summary>
      /// Adapter registered with Report that turns log calls into report items and drives start and
      /// end of the report file.
      /// </summary>
      class TestReportLogger : IReportLogger
      {
         /// <summary>
         /// Counter shared by all screenshot and snapshot saves and passed by reference for file
         /// naming; reset to zero on Start.
         /// </summary>
         static int imgCnt = 0;

         public TestReportLogger()
         {
         }

         #region IReportLogger Members
         bool IReportLogger.PreFilterMessages
         {
            // False, so all levels arrive here; LogText keeps items below the minimum level as
            // runtime-only.
            get { return false; }
         }

         void IReportLogger.Start()
         {
            lock (StateLock)
            {
               imgCnt = 0;
            }
         }

         void IReportLogger.End()
         {
            // Stops the timer before finalizing, so no timed save runs between the rename and the
            // final write.
            EndTimer(true);
            lock (StateLock)
            {
               // update placeholders if suite is active and don't output the message to Info, as it will be shown in the update report step
               ActivityStatus? status = GetCurrentTestSuiteActivityStatus();
               if (status.HasValue)
               {
                  // Runs before the final save, so the final write lands in the renamed files.
                  FinalizeReport(status.Value);
               }

               if (ReportEnvironment == null || root == null)
               {
                  if (reportEnabled)
                  {
                     nLogger.Fatal(() => "Report state is broken: The 'root' and ReportEnvironment should not be null before the last save.");
                  }
                  return;
               }

               SetDirty();
               // The flag marks this save as Finished, blocks the timer restart and is reset after
               // zipping for a later Setup.
               lastWriteToReport = true;
               SaveReport();

               CreateZippedReportIfNeeded();
               lastWriteToReport = false;
            }
         }

         private static void CreateZippedReportIfNeeded()
         {
            if (ZipReport && ReportEnvironment != null)
            {
               // The user's zip name function is applied to the default zip path before the status
               // is filled in.
               CreateZippedReport(EvaluateZipFilename(ReportEnvironment.GetFullDefaultReportZipPath()));
            }
         }

         private static void CreateZippedReport(string zipReportFileName)
         {
            try
            {
               var status = GetCurrentTestSuiteActivityStatus();
               // Without a suite status, "Unknown" replaces %X in the zip name.
               zipReportFileName = LateResolvePlaceholders(zipReportFileName, status.HasValue ? status.Value.ToString() : "Unknown");

               // zip the data and output files
               Report.Zip(ReportEnvironment, Path.GetDirectoryName(zipReportFileName), zipReportFileName);
            }
            catch (Exception ex)
            {
               nLogger.Fatal(() => "Failed to zip log file. " + ex);
            }
         }

         void IReportLogger.LogText(ReportLevel level,
                                    string category,
                                    string message,
                                    bool escape,
                                    IDictionary<string, string> metaInfos)
         {
            // Items carrying the skipactivitylog key are dropped entirely.
            if (metaInfos.ContainsKey("skipactivitylog"))
               return;

            // Items below the minimum level are created as runtime-only.
            var item = new ReportItem(
               level,
               category,
               message,
               escape,
               metaInfos,
               level < Report.MinimumReportLevel,
               GetReportTimeOption()
            )
            {
               CustomStyle = ResolveCustomStyle(level, category)
            };

            // Capture tracing screenshot
            if (level >= Report.MinimumReportLevel)
            {
               // Screenshots are captured only for items at or above the minimum level.
               CaptureTraceScreenshot(item);
            }

            PerfInterval reportPluginTime = PerfInterval.Start();
            lock (StateLock)
            {
               // Metadata inference runs under StateLock, like appends to the activity tree.
               ActivityStack.Current.InferMissingReportMetaInfos(item);
            }
            AppendReportItem(item);
            reportPluginTime.Stop();
            // Appends taking over 10 ms are traced with level and category.
            if (reportPluginTime.ElapsedMs > 10)
            {
               PerfTracing.TraceMisc(reportPluginTime, "report-test-text-slow", $"{level}:{category}");
            }

            if (level == ReportLevel.Failure)
            {
               // A Failure marks the current activity and every ancestor up to the root as Failed.
               for (Activity activity = ActivityStack.Current; activity != null; activity = activity.Parent)
               {
                  activity.Status = ActivityStatus.Failed;
               }
            }
         }

         /// <summary>
         /// A category-specific style takes precedence; otherwise the level's default style is
         /// used.
         /// </summary>
         private static string ResolveCustomStyle(ReportLevel level, string category)
         {
            string customStyle;
            if (!Report.CustomCategoryStyles.TryGetValue(category, out customStyle))
            {
               customStyle = level.CustomStyle;
            }

            return customStyle;
         }

         void IReportLogger.LogData(ReportLevel level,
                                    string category,
                                    string message,
                                    object data,
                                    IDictionary<string, string> metaInfos)
         {
            // Unlike LogText, data below the minimum level is dropped entirely.
            if (level < Report.MinimumReportLevel)
               return;

            // The mere presence of the fullSizeImage key selects PNG, whatever its value.
            bool usePng = metaInfos.TryGetValue("fullSizeImage", out var s);
            var htmlMessage = CreateHtmlMessageFromData(message, data,
                                                        out Opt<string> screenshotFileName,
                                                        out Opt<string> screenshotThumbFileName,
                                                        usePng);
            // A null message means the snapshot could not be saved, so nothing is logged.
            if (htmlMessage == null)
               return;

            if (!string.IsNullOrEmpty(message))
            {
               // The plain message is logged first as a separate escaped runtime-only item.
               AppendReportItem(level, category, message, true, metaInfos, true);
            }
            var item = new ReportItem(level, category, htmlMessage, false, metaInfos, false,
                                      GetReportTimeOption())
            {
               CustomStyle = ResolveCustomStyle(level, category)
            };
            if (screenshotFileName.HasValue && screenshotThumbFileName.HasValue)
            {
               item.ScreenshotThumbFileName = screenshotThumbFileName.Value;
               item.ScreenshotFileName = screenshotFileName.Value;
            }

            PerfInterval reportPluginTime = PerfInterval.Start();
            lock (StateLock)
            {
               ActivityStack.Current.InferMissingReportMetaInfos(item);
               // Data items never appear in the in-progress dialog.
               item.ShowInProgressDialog = false;
            }
            AppendReportItem(item);
            reportPluginTime.Stop();
            if (reportPluginTime.ElapsedMs > 10)
            {
               PerfTracing.TraceMisc(reportPluginTime, "report-test-data-slow", $"{level}:{category}");
            }

            if (level == ReportLevel.Failure)
            {
               // Only the current activity is marked Failed here, not its ancestors.
               ActivityStack.Current.Status = ActivityStatus.Failed;
            }
         }

         /// <summary>
         /// A single bitmap is saved and its file names returned through the out parameters;
         /// several bitmaps become inline anchors; snapshots and URIs become links; any other data
         /// appends its type name or the null text.
         /// </summary>
         private static string CreateHtmlMessageFromData(string message, object data, out Opt<string> screenshotFileName, out Opt<string> screenshotThumbFileName, bool usePng = false)
         {
            const string fullAnchor =
               "<a class=\"thickbox\" style=\"padding-right:8px\" rel=\"module\" " +
               "href=\"{0}\">" +
               "<img src=\"{1}\" alt=\"Screenshot\"/></a>";

            message = EscapeMessage(message, true);
            screenshotFileName = Opt<string>.None;
            screenshotThumbFileName = Opt<string>.None;
            string imgFileName = null, imgThumbFileName = null;

            // The PNG suffix is the full-image suffix with "jpg" replaced by "png".
            var pngSuffix = XmlLogger.FullImgSuffix.Replace("jpg", "png");
            if (data is Bitmap bitmap)
            {
               SaveBitmapImages(bitmap, out imgFileName, out imgThumbFileName);

               screenshotFileName = new Opt<string>(imgFileName);
               screenshotThumbFileName = new Opt<string>(imgThumbFileName);

               return message;
            }

            // check for bitmap, resp. enumeration of bitmaps.
            if (data is IEnumerable<Bitmap> enumerable)
            {
               StringBuilder text = new StringBuilder(message);
               foreach (Bitmap item in enumerable)
               {
                  if (SaveBitmapImages(item, out imgFileName, out imgThumbFileName))
                  {
                     text.AppendFormat(fullAnchor, imgFileName, imgThumbFileName);
                  }
               }
               return text.ToString();
            }

            if (data is ElementSnapshot snapshot)
            {
               string fileName = XmlLogger.SaveSnapshot(snapshot, ReportEnvironment, XmlLogger.SnapshotSuffix, true, ref imgCnt, false);
               if(fileName == null)
               {
                  // A null from SaveSnapshot is passed on, and LogData then skips the item.
                  return null;
               }

               return string.Format(XmlLogger.SnapshotAnchor, fileName, message);
            }

            if (data is Uri)
            {
               string filePath = ((Uri)data).OriginalString;
               return string.Format(XmlLogger.LinkAnchor, filePath, Path.GetFileName(filePath), message);
            }

            return message + (data != null ? data.GetType().ToString() : Report.NullString);

            // Chooses the PNG or JPEG suffix and saves the full image and a thumbnail of
            // ThumbImageWidth.
            bool SaveBitmapImages(Bitmap image, out string imgFileName, out string imgThumbFileName)
            {
               var fullSuffix = usePng ? pngSuffix : XmlLogger.FullImgSuffix;

               return XmlLogger.SaveScreenshot(
                  image, ThumbImageWidth, ReportEnvironment, fullSuffix,
                  XmlLogger.ThumbImgSuffix, true, ref imgCnt, false, out imgFileName, out imgThumbFileName);
            }
         }
         #endregion
      }

      /// <summary>
      /// Foreground is the zero value, but TracingScreenshotMode starts as Background.
      /// </summary>
      public enum ScreenshotMode
      {
         /// <summary>
         /// This constant defines whether the screenshots are taken in background.
         /// </summary>
         Background = 1,
         /// <summary>
         /// This constant defines whether the screenshots are taken in foreground.
         /// </summary>
         Foreground = 0
      }

      /// <summary>
      /// InProgress marks timed writes and renames, and Finished marks the final write, in the
      /// shared temp information.
      /// </summary>
      internal enum ReportType
      {
         InProgress,
         Finished,
         Temporary
      }

      /// <summary>
      /// Each value carries a localized display name from the core resources.
      /// </summary>
      public enum VideoRecordingMode
      {
         [Ranorex.Libs.Localization("Ranorex.Core.CoreResources", "VideoRecordingModeOff")]
         Off,

         [Ranorex.Libs.Localization("Ranorex.Core.CoreResources", "VideoRecordingModeKeepFailedTests")]
         KeepFailedTests,

         [Ranorex.Libs.Localization("Ranorex.Core.CoreResources", "VideoRecordingModeKeepAllTests")]
         KeepAllTests
      }
   }
}
