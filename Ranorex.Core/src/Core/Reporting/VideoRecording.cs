using System;
using System.IO;
using Ranorex.Core.Testing;
using NLog;
using System.Text;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Reporting
{
    using Path = System.IO.Path;
	/// <summary> Provides methods for recording videos of test executions for the report. </summary>
	public sealed class VideoRecording
	{
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private IVideoRecordingProvider recordingProvider;

        private Activity currentEffectiveActivity;

        private string reportSubFolder;
        private int runningCounter = 0;

        /// <summary> Event occurring before video recording starts. </summary>
        /// \since 9.3
        public event EventHandler<VideoStartingEventArgs> RecordingStarting;

        /// <summary> Event occurring before video recording stops. </summary>
        /// \since 9.3
        public event EventHandler<VideoStoppingEventArgs> RecordingStopping;

        /// <summary>
        /// Creates the default provider to be used in Ranorex reports.
        /// </summary>
        /// <returns>The default reporting provider <see cref="FfMpegVideoRecordingProvider"/></returns>
        public static IVideoRecordingProvider CreateDefaultProvider()
        {
            return new FfMpegVideoRecordingProvider();
        }

        /// <summary>
        /// Initialize video recording for Ranorex report
        /// </summary>
        /// <param name="reportSubFolder">the subfolder where videos are saved. Default: <code>videos</code></param>
	    /// <param name="recordingProvider">The video recording provider to use</param>
        public void Initialize(string reportSubFolder = "videos", IVideoRecordingProvider recordingProvider = null)
        {
            this.recordingProvider = recordingProvider ?? CreateDefaultProvider();

            this.reportSubFolder = reportSubFolder;
            runningCounter = 1;
            currentEffectiveActivity = null;

            //unsubscribe to be safe when reinitialized for multiple runs
            ActivityStack.Instance.BeginActivity -= OnBeginActivity;
            ActivityStack.Instance.EndActivity -= OnEndActivity;

            if (TestSuite.Current?.ReportSettings.VideoRecordingMode != null
                && TestSuite.Current.ReportSettings.VideoRecordingMode != TestReport.VideoRecordingMode.Off)
            {
                RxTelemetry.Client.CoreEvents.Track(Contracts.Core.Telemetry.CoreEvent.VideoReporting);
                
                this.recordingProvider.Initialize();

                logger.Info(() => "Setting up video recording for folder: " + GetVideoFolder());

                ActivityStack.Instance.BeginActivity += OnBeginActivity;
                ActivityStack.Instance.EndActivity += OnEndActivity;

                //initialize events to `empty` to not penaltize code for null-checks
                RecordingStarting = (a, b) => {  };
                RecordingStopping = (a, b) => { };
            }
        }

        /// <summary> Gets the video recording provider. </summary>
        /// <value> The video provider.</value>
        public IVideoRecordingProvider Provider => recordingProvider;

        /// <summary> Shut down recording, delete videos. </summary>
        public void Shutdown()
        {
            try
            {
                recordingProvider?.EndFileRecording(false);
            }
            catch (Exception)
            {
            }
        }

        void OnBeginActivity(object sender, EventArgs e)
	    {
            // according to first video design: any test-module activity (after the first one?)
            // is replaced with test-suite, or first test case, or any available (parent) group-activity
	        // second video aspect is that any setup/teardown activity replaces a test case or group activity.

            bool isValidRecordableActivity()
	        {
			    return sender is Activity act && act.Parent != null && (act is TestModuleActivity || act is TestModuleGroupActivity);
            }

	        if (!isValidRecordableActivity()) return;

			//if last started activity was already the parent (e.g. usercode), skip current activity
		    Activity parent = ((Activity)sender).Parent;

		    TestContainerActivity caseParent = GetAncestorTestCase(parent);

		    //when event is relative to test case, and parent is test case, don't start recording nested module activity
		    if (currentEffectiveActivity == null
		        || currentEffectiveActivity != caseParent &&
		        currentEffectiveActivity != parent)
		    {
			    //note: an accepted limitation of current design is that test-suite setup and test case setup will start
				//two separate videos, event if one is contained in the other

			    //check all potential cases for starting a recording of this activity
				//case 1: test-case is currently selected parent; this is default for normal user code module
			    if (caseParent != null)
			    {
				    currentEffectiveActivity = caseParent;
				    if (!StartRecording(GetVideoFileName(caseParent.FullDisplayName)))
					    //unsuccessful: set effective activity to null, proceed with video recording attempt
					    currentEffectiveActivity = null;
			    }
				//special case for setup/teardown container
			    else
			    {
				    //case 2: smart-folder: start primary video at setup/teardown container unless a higher test case level
				    //applies; if test-case is higher level, we don't care about stuff going on at the smart folder
				    if (parent is TestSetupTeardownContainerActivity setupTearCont
				        && setupTearCont.Parent is TestContainerActivity cnt
				        && cnt.ContainerActivityType == TestContainerActivityType.SmartFolder)
				    {
					    currentEffectiveActivity = parent;
					    if (!StartRecording(
						    GetVideoFileName(cnt.FullDisplayName, "_" + setupTearCont.ContainerType)))
						    currentEffectiveActivity = null;
				    }
				    //case3: global test-suite setup/teardown container
				    else if (parent is TestSetupTeardownContainerActivity setupTearCont2
				        && setupTearCont2.Parent is TestSuiteActivity testSuite)
				    {
					    //video/global_TestSuiteSetup or teardown
					    currentEffectiveActivity = parent;
					    if (!StartRecording(
						    GetVideoFileName(testSuite.TestSuiteName, "_Global" + setupTearCont2.ContainerType)))
						    currentEffectiveActivity = null;
				    }
			    }
		    }
	    }

	    void OnEndActivity(object sender, EventArgs e)
	    {
            bool ShouldStopRecording()
            {
                switch (sender)
                {
                    case TestContainerActivity contActivity:
                        return contActivity.ContainerActivityType != TestContainerActivityType.SmartFolder || !HasAncestorTestCase(contActivity);
                    case TestSetupTeardownContainerActivity sTActivity:
                        //case of smart folder, if more than one level of setup/teardown, stop only at the highest level
                        if (sTActivity.Parent is TestContainerActivity folder && folder.ContainerActivityType == TestContainerActivityType.SmartFolder && !HasAncestorTestCase(folder))
                            return true;
                        //in global setup, we only have one test suite setup (goes up 1 level parent) -> stop always
                        if (sTActivity.Parent is TestSuiteActivity)
                            return true;
                        break;
                }

                return false;
            }

            if (currentEffectiveActivity == null) return;

            //also takes care of nested test suites etc - only stopping at top parent of the current activity
            //stops recording exactly when currentEffectiveActivity reaches END

            if (ShouldStopRecording())
			    StopRecording((Activity) sender);
	    }

	    static void SetVideoFileName(ISupportsVideoActivity act, string videoFileName)
	    {
		    if (videoFileName.IsNullOrWhiteSpace() || !File.Exists(videoFileName)) return;
		    act.VideoFilePath = videoFileName.Replace(TestReport.ReportEnvironment.ReportFileDirectory,string.Empty).TrimStart('\\');
	    }

	    bool StartRecording(string outFile)
	    {
		    //stop previous recording before trying to record another one
	        StopRecording(false);

	        try
	        {
	            VideoRecordingOptions options = VideoRecordingOptions.Default;

	            if (TestSuite.Current != null)
	            {
                    options = new VideoRecordingOptions
                    {
                        Bitrate = TestSuite.Current.ReportSettings.VideoRecordingBitrate,
                        Fps = TestSuite.Current.ReportSettings.VideoRecordingFps,
                        Source = TestSuite.Current.ReportSettings.VideoSource
                    };
	            }

	            VideoStartingEventArgs args = OnVideoStarting(currentEffectiveActivity, outFile, true);
	            if (args.StartVideo)
	            {
	                //start video recording
	                recordingProvider.BeginFileRecording(args.VideoFileName, options);
	                runningCounter++;

	                return true;
	            }
	        }
	        catch (Exception e)
	        {
	            logger.Warn("Unexpected exception in video recorder start: " + e);
	        }

	        return false;
	    }

	    void StopRecording(Activity act)
	    {
            bool KeepVideo()
	        {
			    return TestSuite.Current != null && (TestSuite.Current.ReportSettings.VideoRecordingMode == TestReport.VideoRecordingMode.KeepAllTests || act.Status == ActivityStatus.Failed);
	        }

	        string currentFile = recordingProvider?.CurrentVideoFileName;

	        bool keep = OnVideoStopping(currentEffectiveActivity, KeepVideo());

	        StopRecording(keep);

	        //set *any* stop activity video file path 
		    if (keep) SetVideoFileName((ISupportsVideoActivity)act, currentFile);
	    }

	    void StopRecording(bool keepVideo)
	    {
		    try
		    {
			    recordingProvider.EndFileRecording(keepVideo);
		    }
		    catch (Exception e)
		    {
			    logger.Warn("Unexpected exception in video recorder stop: " + e);
		    }
	    }

	    string GetVideoFileName(string displayName, string suffix = null)
	    {
		    string sanitizeName(string name)
		    {
			    StringBuilder sb = new StringBuilder(name.Length);

			    foreach (var c in name)
			    {
				    if (char.IsLetterOrDigit(c) || c == '_' || c == '-')
				    {
					    sb.Append(c);
				    }
			    }

			    return sb.ToString();
		    }
		    
            return Path.Combine(GetVideoFolder(), $"{runningCounter:d3}_{sanitizeName(displayName)}{suffix}{recordingProvider.FileExtension}");
	    }

        string GetVideoFolder()
        {
            return Path.Combine(TestReport.ReportEnvironment.ReportFileDirectory, reportSubFolder);
        }

        //query for recording decision (keep recording)
        bool OnVideoStopping(Activity activity, bool keep)
        {
            var args = new VideoStoppingEventArgs
            {
                KeepVideo = keep,
                RelatedActivity = activity
            };
            try
            {
                //recording is kept only if all subscribers agree,
                //any single one can abort this
                RecordingStopping?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Unhandled exception in VideoStopping event handler.");
            }

            return args.KeepVideo;
        }
        
        VideoStartingEventArgs OnVideoStarting(Activity activity, string videoFileName, bool startRecording)
        {
            var args = new VideoStartingEventArgs
            {
                StartVideo = startRecording,
                VideoFileName = videoFileName,
                RelatedActivity = activity
            };
            try
            {
                //recording is started only if all subscribers agree,
                //any single one can abort this
                RecordingStarting?.Invoke(this, args);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Unhandled exception in VideoStopping event handler.");
            }

            return args;
        }

        static bool HasAncestorTestCase(Activity act)
        {
            if (act.Parent != null && HasAncestorTestCase(act.Parent))
	            return true;

            return act is TestContainerActivity contAct && contAct.ContainerActivityType == TestContainerActivityType.TestCase;
        }

        static TestContainerActivity GetAncestorTestCase(Activity act)
        {
            if (act is TestContainerActivity contAct && contAct.ContainerActivityType == TestContainerActivityType.TestCase)
                return contAct;
            return act.Parent != null ? GetAncestorTestCase(act.Parent) : null;
        }
	}

	/// <summary> Video stopping event arguments. </summary>
    /// \since 9.3
	public class VideoStoppingEventArgs : EventArgs
	{
        /// <summary> Gets or sets the relevant activity instance for reason of stopping. </summary>
		/// <value> The related activity.</value>
		public Activity RelatedActivity { get; set; }

        /// <summary> Set to false to discard recording. </summary>
        /// \since 9.3
        public bool KeepVideo { get; set; }
	}

	/// <summary> Video starting event arguments. </summary>
    /// \since 9.3
	public class VideoStartingEventArgs : EventArgs
	{
        /// <summary> Gets or sets the relevant activity instance for reason of starting. </summary>
		/// <value> The related activity. </value>
		public Activity RelatedActivity { get; set; }

        /// <summary> the file name of the exported video file. By customizing this value, video can be exported at any directory or to any name. </summary>
        /// <value> Filename. </value>
        /// \since 9.3
        public string VideoFileName { get; set; }

        /// <summary> Set to false to abort recording. </summary>
        /// \since 9.3
        public bool StartVideo { get; set; }
    }
}
