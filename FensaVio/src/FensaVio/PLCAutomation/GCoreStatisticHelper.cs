/*
 * Reads performance figures that the server connection delivers as custom actions carrying JSON,
 * plus one typed database-totals action, and turns them into statistic objects for the
 * verification steps. The single-sample methods block in one wait call and return the first
 * result. The averaging methods start the shared timer through SetCollectTimer, then loop on
 * WaitForCustomAction until OnPerformanceValueTimer aborts the wait and raises the timeout flag.
 * After each loop the method aborts any pending wait, clears the flag, and divides the summed
 * figures by the number of samples. Every public reading method looks up the connection anew and
 * throws when it is not connected, with a failure report first when output is enabled.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Web.Script.Serialization;
using ALVEZO.Gng.Actions;
using ALVEZO.Gng.Actions.System;
using Ranorex;

namespace FensaVio.PLCAutomation
{
    /// <summary>
    /// Collects statistics from the server connection, either as one sample or averaged over a time
    /// window ended by a shared timer. Only one collection can run at a time per instance, because
    /// the timeout flag and the timer are shared by all methods.
    /// </summary>
    public class GCoreStatisticHelper
    {
        /// <summary>
        /// Custom action IDs that the wait calls filter on. Each statistic kind arrives under its
        /// own ID.
        /// </summary>
        private const int ViewerStatisticId = 287454288;
        /// <summary>
        /// MediaChannelStatisticId is shared by the single-sample and the averaged channel methods,
        /// and ViewerStatisticId likewise by the two viewer methods; the two GTect IDs each serve
        /// one method.
        /// </summary>
        private const int MediaChannelStatisticId = 287454289;
        private const int GTectGlobalStatisticId = 287454290;
        private const int GTectChannelStatisticId = 287454291;

        /// <summary>
        /// Every method, including the timer handler, calls GetConnection with an empty name on
        /// this helper instead of keeping a connection of its own.
        /// </summary>
        private GCoreServerHelper _gcoreServerHelper;
        /// <summary>
        /// Stays null until the first timed collection, when SetCollectTimer creates it; it is then
        /// kept and reused for the life of the instance.
        /// </summary>
        private Timer _collectPerformanceValueTimer;
        /// <summary>
        /// Written by the timer thread and read by the collection loops. It must be reset to false
        /// after each loop, or the next collection ends at once.
        /// </summary>
        private bool _collectPerformanceValueTimeout;
        /// <summary>
        /// Defaults to true, so every report call runs unless a caller switches it off through the
        /// property below; it gates only logging, and every exception is still thrown.
        /// </summary>
        private bool _ActivateRanorexOutput = true;

        /// <summary>
        /// Only the reference is stored; no connection is looked up or checked until a method is
        /// called.
        /// </summary>
        public GCoreStatisticHelper(GCoreServerHelper connectionBase)
        {
            this._gcoreServerHelper = connectionBase;
        }

        public bool ActivateRanorexOutput
        {
            get
            {
                return _ActivateRanorexOutput;
            }
            set
            {
                _ActivateRanorexOutput = value;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the window elapses. It aborts the blocking wait so the
        /// loop can see the flag. The timer is stopped here because AutoReset is true.
        /// </summary>
        private void OnPerformanceValueTimer(Object source, ElapsedEventArgs e)
        {
            // Without this abort the loop would stay blocked in WaitForCustomAction past the
            // window.
            _gcoreServerHelper?.GetConnection("").AbortWaitingForAction();
            _collectPerformanceValueTimer.Stop();
            // The collection loops test this flag at the top of each pass, after the wait aborted
            // above has returned.
            _collectPerformanceValueTimeout = true;
        }

        /// <summary>
        /// Waits for one viewer statistic sample. If the wait returns nothing, it returns an empty
        /// ViewerStatistic instead of null. Throws when not connected.
        /// </summary>
        public ViewerStatistic GetViewerStatistic(string clientName)
        {
            ViewerStatistic viewerStatistic = new ViewerStatistic();
            // The host name returned by CheckHostName, not clientName itself, is what the wait
            // filters on and what the log shows.
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            // The null-conditional status check below treats a missing connection the same as a
            // disconnected one, so both end in the not-connected exception.
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");

            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                if (_ActivateRanorexOutput)
                    Report.Info(String.Format("Waiting for CustomAction with global framerate of Host:{0}", hostName));
                // Blocks until an action with this ID arrives for the host; the as cast turns any
                // result that is not a CustomAction into null, which takes the else branch.
                CustomAction myResultString = GCoreConnection.WaitForCustomAction(hostName, ViewerStatisticId, "") as CustomAction;
                if (myResultString != null)
                {
                    // The action's String property carries the JSON body; JavaScriptSerializer
                    // maps it onto ViewerStatistic by property name and throws on text that is not
                    // valid JSON.
                    string stringValue = myResultString.String;
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    viewerStatistic = serializer.Deserialize<ViewerStatistic>(stringValue);
                    // The client name comes from the action parameters, not from the JSON body.
                    viewerStatistic.ClientName = myResultString.Parameters["ClientHost"].AsString();
                }
                else
                {
                    if (_ActivateRanorexOutput)
                        Report.Info("Stopped collecting Actions");
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                // The report is written before the throw, so the failure shows in the test log
                // even when a caller catches the exception.
                throw new Exception(Properties.Resources.Error_NotConnected);
            }

            return viewerStatistic;
        }

        /// <summary>
        /// Averages the viewer Fps over durationSeconds. Zero or negative means 15 s. If no sample
        /// arrives, Fps stays 0 and AveragedValues is not set.
        /// </summary>
        public ViewerStatistic GetAverageViewerStatistic(string clientName, int durationSeconds)
        {
            ViewerStatistic viewerStatistic = new ViewerStatistic();
            // Holds one Fps value per received sample; only their count and sum are used later, so
            // their order does not matter.
            List<int> fpsValues = new List<int>();
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");
            // From here durationSeconds holds milliseconds, for example 10 becomes 10000, so the
            // log divides it back by 1000.
            if (durationSeconds <= 0)
            {
                durationSeconds = 15000;
            }
            else
            {
                // Inputs above 2,147,483 seconds push this product past the range of int.
                durationSeconds *= 1000;
            }

            // Check Statistic is required
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                //Set Timer to collect performance values
                SetCollectTimer(durationSeconds);
                // The timer is already running when this is logged, so the window is counted from
                // the SetCollectTimer call, not from the first wait.
                if (_ActivateRanorexOutput)
                    Report.Info(String.Format("Collecting global framerate of Host:{0} for {1} seconds", hostName, durationSeconds / 1000));

                // Collect performance values until duration is over
                while (!_collectPerformanceValueTimeout)
                {
                    // Each pass waits for one sample. Once the timer has aborted this wait and set
                    // the flag, the loop condition ends the collection.
                    CustomAction myResultString = GCoreConnection.WaitForCustomAction(hostName, ViewerStatisticId, "") as CustomAction;
                    if (myResultString != null)
                    {
                        string stringValue = myResultString.String;
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        // Only Fps is kept from each sample; the other deserialized fields are
                        // dropped.
                        ViewerStatistic sampleStatistic = serializer.Deserialize<ViewerStatistic>(stringValue);
                        fpsValues.Add(sampleStatistic.Fps);
                        // Overwritten on every sample, so the returned ClientName comes from the
                        // last action received in the window.
                        viewerStatistic.ClientName = myResultString.Parameters["ClientHost"].AsString();
                    }
                    else
                    {
                        // A null result does not end the loop; only the timeout flag does, so the
                        // wait is simply tried again.
                        if (_ActivateRanorexOutput)
                            Report.Info("Stopped collecting Actions");
                    }
                }

                // Abort any wait still pending, then re-arm the flag for the next collection.
                GCoreConnection.AbortWaitingForAction();
                _collectPerformanceValueTimeout = false;

                //Calc average value
                if (fpsValues?.Count > 0)
                {
                    // fpsValues is created above and never null, so the check only separates the
                    // empty case; with no samples LastCheckTime is also left unset.
                    foreach (int x in fpsValues)
                    {
                        // Fps starts at its default on the new object, so after this loop it holds
                        // the plain sum of all samples, for example 74 for 24, 25 and 25.
                        viewerStatistic.Fps += x;
                    }
                    // Integer division truncates. For example samples 24, 25 and 25 give 74/3 =
                    // 24.
                    viewerStatistic.Fps /= fpsValues.Count;
                    viewerStatistic.AveragedValues = fpsValues.Count;
                    // The check time is the moment averaging finished, not the time of any sample,
                    // formatted by DateTimeOffset.ToString in the current culture.
                    viewerStatistic.LastCheckTime = DateTimeOffset.Now.ToString();
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                throw new Exception(Properties.Resources.Error_NotConnected);
            }

            // On the connected path the result is never null, even when no sample arrived in the
            // window.
            return viewerStatistic;
        }

        /// <summary>
        /// Returns null when no action arrives. Callers must check for null before use.
        /// </summary>
        public MediaChannelStatistic GetMediaChannelStatistic(string clientName)
        {
            // Stays null unless an action arrives, unlike GetViewerStatistic, which starts from an
            // empty object.
            MediaChannelStatistic mediaChannelStatistic = null;
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                if (_ActivateRanorexOutput)
                    Report.Info(String.Format("Waiting for CustomAction with Channel Statistic of Host:{0}", hostName));
                // A single wait with no timer, so how long this blocks depends only on the
                // connection's own wait behaviour.
                CustomAction myResultString = GCoreConnection.WaitForCustomAction(hostName, MediaChannelStatisticId, "") as CustomAction;
                if (myResultString != null)
                {
                    string stringValue = myResultString.String;
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    mediaChannelStatistic = serializer.Deserialize<MediaChannelStatistic>(stringValue);
                    // The ClientHost parameter overwrites whatever the deserializer may have put
                    // into ClientName.
                    mediaChannelStatistic.ClientName = myResultString.Parameters["ClientHost"].AsString();
                }
                else
                {
                    if (_ActivateRanorexOutput)
                        Report.Info("Stopped collecting Actions");
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                throw new Exception(Properties.Resources.Error_NotConnected);
            }

            // Reached only on the connected path, because the other branch throws; a null result
            // skips the time stamping and is returned as is.
            if (mediaChannelStatistic != null)
            {
                // Each channel gets its own check time, since the JSON carries none.
                foreach (PerformanceStatisticChannel channelStatistic in mediaChannelStatistic.MediaChannelStatistics)
                {
                    channelStatistic.LastCheckTime = DateTimeOffset.Now.ToString();
                }
            }
            return mediaChannelStatistic;
        }

        /// <summary>
        /// Averages per-channel stream figures over durationSeconds, with a default of 35 s.
        /// Channels are keyed by name plus their position within a sample, so two viewers of one
        /// camera stay separate.
        /// </summary>
        public MediaChannelStatistic GetAverageMediaChannelStatistic(string clientName, int durationSeconds)
        {
            // Starts with an empty channel list, so a window with no samples returns an object
            // with zero channels rather than null.
            MediaChannelStatistic viewerObj = new MediaChannelStatistic
            {
                MediaChannelStatistics = new List<PerformanceStatisticChannel>()
            };
            // Holds one running-sum entry per channel key across all samples; it becomes the
            // returned channel list.
            List<PerformanceStatisticChannel> averagedChannelList = new List<PerformanceStatisticChannel>();
            // Samples are buffered whole during the window and averaged only after the loop has
            // ended.
            List<MediaChannelStatistic> mediaChannelStatistics = new List<MediaChannelStatistic>();
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");

            // Kept apart from durationSeconds, which stays in seconds; for example 20 becomes
            // 20000 here while durationSeconds keeps 20 for the log.
            int durationMilliSeconds = 0;
            if (durationSeconds <= 0)
            {
                durationMilliSeconds = 35000;
            }
            else
            {
                durationMilliSeconds = durationSeconds * 1000;
            }

            // Check Statistic is required
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                //Set Timer to collect performance values
                SetCollectTimer(durationMilliSeconds);
                // This logs the raw argument, so a default duration shows as 0 or a negative
                // value, not 35.
                if (_ActivateRanorexOutput)
                    Report.Info(string.Format("Waiting for CustomAction with Channel Statistic of Host: {0} for {1} seconds", hostName, durationSeconds));

                // Collect performance values until duration is over
                while (!_collectPerformanceValueTimeout)
                {
                    // Same wait-and-retry pattern as the averaged viewer method, but every
                    // received sample is kept in full, not just one field.
                    CustomAction myResultString = GCoreConnection.WaitForCustomAction(hostName, MediaChannelStatisticId, "") as CustomAction;
                    if (myResultString != null)
                    {
                        string stringValue = myResultString.String;
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        MediaChannelStatistic viewerStatistic = serializer.Deserialize<MediaChannelStatistic>(stringValue);
                        mediaChannelStatistics.Add(viewerStatistic);
                        // Overwritten by each sample, so the last action in the window decides the
                        // client name.
                        viewerObj.ClientName = myResultString.Parameters["ClientHost"].AsString();
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                            Report.Info("Stopped collecting Actions");
                    }
                }

                // Both steps run before averaging, so the connection is free again and the flag is
                // cleared while the buffered samples are processed.
                GCoreConnection.AbortWaitingForAction();
                _collectPerformanceValueTimeout = false;

                //Calc average value
                foreach (MediaChannelStatistic mediaChannelStatisticValue in mediaChannelStatistics)
                {
                    // Counts every channel in this sample, whatever its name, so a sample listing
                    // Cam(1), Cam(3), Cam(3) gives the keys Cam(1)_Viewer_1, Cam(3)_Viewer_2 and
                    // Cam(3)_Viewer_3.
                    int countChannel = 0;
                    foreach (PerformanceStatisticChannel channel in mediaChannelStatisticValue.MediaChannelStatistics)
                    {
                        countChannel++;
                        // The position counter restarts in every sample. A channel's key changes
                        // if the order inside a sample changes. For example, the second entry for
                        // "Cam(3)" becomes "Cam(3)_Viewer_2".
                        string channelNameComplete = channel.MediaChannel + "_Viewer_" + countChannel;
                        // Uses Contains, not equality, so "X_Viewer_1" also matches "X_Viewer_10".
                        // The order in which channels are added decides which entry receives the
                        // values.
                        int index = averagedChannelList.FindIndex(x => x.InternalMediaChannelName.Contains(channelNameComplete));
                        // No entry yet for this key: the first occurrence both creates the entry
                        // and adds its own figures.
                        if (index == -1)
                        {
                            PerformanceStatisticChannel channelStatistic = new PerformanceStatisticChannel();
                            channelStatistic.ChannelStatisticValues = new ChannelStatisticValues();
                            averagedChannelList.Add(channelStatistic);
                            channelStatistic.InternalMediaChannelName = channelNameComplete;
                            channelStatistic.MediaChannel = channel.MediaChannel;
                            // ViewerCounter stores the position within the sample that formed the
                            // key when the entry was created, not a count of viewers of this
                            // camera.
                            channelStatistic.ViewerCounter = countChannel;

                            // Descriptive fields are taken from the first sample only. Later
                            // samples add only to the summed figures.
                            channelStatistic.ChannelStatisticValues.MediaChannelID = channel.ChannelStatisticValues.MediaChannelID;
                            channelStatistic.ChannelStatisticValues.ImageSizeX = channel.ChannelStatisticValues.ImageSizeX;
                            channelStatistic.ChannelStatisticValues.ImageSizeY = channel.ChannelStatisticValues.ImageSizeY;
                            channelStatistic.ChannelStatisticValues.Format = channel.ChannelStatisticValues.Format;
                            channelStatistic.ChannelStatisticValues.IsHardwareDecoded = channel.ChannelStatisticValues.IsHardwareDecoded;
                            // Counting and summing the first sample in the create branch keeps the
                            // new entry in step with the update branch below.
                            channelStatistic.AveragedValues++;
                            channelStatistic.ChannelStatisticValues.AverageAudioByte += channel.ChannelStatisticValues.AverageAudioByte;
                            channelStatistic.ChannelStatisticValues.AverageBFrameByte += channel.ChannelStatisticValues.AverageBFrameByte;
                            channelStatistic.ChannelStatisticValues.AverageIFrameByte += channel.ChannelStatisticValues.AverageIFrameByte;
                            channelStatistic.ChannelStatisticValues.AveragePFrameByte += channel.ChannelStatisticValues.AveragePFrameByte;
                            channelStatistic.ChannelStatisticValues.AverageStreamBytePerSecond += channel.ChannelStatisticValues.AverageStreamBytePerSecond;
                            channelStatistic.ChannelStatisticValues.AverageVideoByte += channel.ChannelStatisticValues.AverageVideoByte;
                            channelStatistic.ChannelStatisticValues.FrameRateFps += channel.ChannelStatisticValues.FrameRateFps;
                        }
                        else
                        {
                            // A later occurrence of the same key raises the count and adds each
                            // numeric figure to the running sums.
                            averagedChannelList[index].AveragedValues++;
                            averagedChannelList[index].ChannelStatisticValues.AverageAudioByte += channel.ChannelStatisticValues.AverageAudioByte;
                            averagedChannelList[index].ChannelStatisticValues.AverageBFrameByte += channel.ChannelStatisticValues.AverageBFrameByte;
                            averagedChannelList[index].ChannelStatisticValues.AverageIFrameByte += channel.ChannelStatisticValues.AverageIFrameByte;
                            averagedChannelList[index].ChannelStatisticValues.AveragePFrameByte += channel.ChannelStatisticValues.AveragePFrameByte;
                            averagedChannelList[index].ChannelStatisticValues.AverageStreamBytePerSecond += channel.ChannelStatisticValues.AverageStreamBytePerSecond;
                            averagedChannelList[index].ChannelStatisticValues.AverageVideoByte += channel.ChannelStatisticValues.AverageVideoByte;
                            averagedChannelList[index].ChannelStatisticValues.FrameRateFps += channel.ChannelStatisticValues.FrameRateFps;
                        }
                    }
                }
                // Turns the sums into means. AveragedValues is at least 1 for every entry created
                // above.
                foreach (var channel in averagedChannelList)
                {
                    if (channel.AveragedValues > 0)
                    {
                        // Each figure becomes sum divided by count; for example frame rates 24, 26
                        // and 25 over three samples give 75 / 3 = 25.
                        channel.ChannelStatisticValues.AverageAudioByte /= channel.AveragedValues;
                        channel.ChannelStatisticValues.AverageBFrameByte /= channel.AveragedValues;
                        channel.ChannelStatisticValues.AverageIFrameByte /= channel.AveragedValues;
                        channel.ChannelStatisticValues.AveragePFrameByte /= channel.AveragedValues;
                        channel.ChannelStatisticValues.AverageStreamBytePerSecond /= channel.AveragedValues;
                        channel.ChannelStatisticValues.AverageVideoByte /= channel.AveragedValues;
                        channel.ChannelStatisticValues.FrameRateFps /= channel.AveragedValues;
                        channel.ChannelStatisticValues.Format = channel.ChannelStatisticValues.Format;
                        channel.ChannelStatisticValues.ImageSizeX = channel.ChannelStatisticValues.ImageSizeX;
                        channel.ChannelStatisticValues.ImageSizeY = channel.ChannelStatisticValues.ImageSizeY;
                        channel.ChannelStatisticValues.IsHardwareDecoded = channel.ChannelStatisticValues.IsHardwareDecoded;
                        channel.ChannelStatisticValues.MediaChannelID = channel.ChannelStatisticValues.MediaChannelID;
                        // Every averaged channel gets the same finish time.
                        channel.LastCheckTime = DateTimeOffset.Now.ToString();
                    }
                }

                // Replaces the empty list set at construction; when no samples arrived the new
                // list is also empty.
                viewerObj.MediaChannelStatistics = averagedChannelList;
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                throw new Exception(Properties.Resources.Error_NotConnected);
            }

            return viewerObj;
        }

        /// <summary>
        /// Reads one DatabaseRecordingInfoTotal. Throws when none arrives or when not connected, so
        /// callers never get null back.
        /// </summary>
        public DatabaseTotalStatistic GetDatabaseTotalStatistic()
        {
            // Filled field by field from a typed DatabaseRecordingInfoTotal action; no JSON is
            // involved here.
            DatabaseTotalStatistic databaseTotalStatistic = new DatabaseTotalStatistic();
            // Logged before the connection check, so the message appears even when the call then
            // throws for a missing connection.
            if (_ActivateRanorexOutput)
                Report.Info("Waiting for DatabaseRecordingInfoTotal");
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                // This wait takes no host or ID filter, unlike the custom-action waits; a result
                // of another type becomes null through the as cast.
                DatabaseRecordingInfoTotal myResultString = GCoreConnection.WaitForDatabaseRecordingInfoTotalAction() as DatabaseRecordingInfoTotal;
                if (myResultString != null)
                {
                    databaseTotalStatistic.VideoSamplesPerSecond = myResultString.VideoSamplesPerSecond;
                    databaseTotalStatistic.VideoMBPerSecond = myResultString.VideoMBPerSecond;
                    databaseTotalStatistic.AudioSamplesPerSecond = myResultString.AudioSamplesPerSecond;
                    databaseTotalStatistic.AudioMBPerSecond = myResultString.AudioMBPerSecond;
                    // Converts bytes to decimal megabytes (1,000,000 bytes each), not 1,048,576.
                    // For example 5,000,000,000 bytes gives 5000 MB.
                    databaseTotalStatistic.TotalCapacityMB = (Int64)myResultString.TotalCapacity / 1000 / 1000;
                    databaseTotalStatistic.FreeCapacityMB = (Int64)myResultString.FreeCapacity / 1000 / 1000;
                    databaseTotalStatistic.AllocatedCapacityMB = (Int64)myResultString.AllocatedCapacity / 1000 / 1000;
                    // OldestItem is stored as text through that type's own ToString.
                    databaseTotalStatistic.OldestItem = myResultString.OldestItem.ToString();
                    // RecordingDepth is copied unchanged into RecordingDepthHours; no unit
                    // conversion happens here.
                    databaseTotalStatistic.RecordingDepthHours = myResultString.RecordingDepth;
                    databaseTotalStatistic.EstimatedRequiredCapacityMB = (Int64)myResultString.EstimatedRequiredCapacity / 1000 / 1000;
                    databaseTotalStatistic.LastCheckTime = DateTimeOffset.Now.ToString();

                    // No timer is started in this method, yet the pending wait is still aborted
                    // and the shared flag cleared, leaving the same state the averaged methods
                    // leave behind.
                    GCoreConnection.AbortWaitingForAction();
                    _collectPerformanceValueTimeout = false;
                }
                else
                {
                    if (_ActivateRanorexOutput)
                        Report.Failure("Did not receive DatabaseRecordingInfoTotal within expected time.");
                    databaseTotalStatistic = null;
                    throw new Exception("Did not receive DatabaseRecordingInfoTotal within expected time.");
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                throw new Exception(Properties.Resources.Error_NotConnected);
            }

            return databaseTotalStatistic;
        }

        /// <summary>
        /// Averages the global image count and compressed data over durationSeconds, with a default
        /// of 35 s. Returns null when no samples arrived.
        /// </summary>
        public GTectGloblalStatistic GetGTectGlobalStatistic(string clientName, int durationSeconds)
        {
            // Holds only the latest deserialized sample; each sample is also added to the list
            // below, which is what the averaging reads.
            GTectGloblalStatistic gTectGloblalStatistic = new GTectGloblalStatistic();
            // Serves as both accumulator and result: it gathers the client name and the running
            // sums, and becomes null when no sample arrived.
            GTectGloblalStatistic gTectGloblalStatisticAveraged = new GTectGloblalStatistic();
            gTectGloblalStatisticAveraged.GTectPerformance = new GTectPerformance();
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            List<GTectGloblalStatistic> listGTectGloblalStatistics = new List<GTectGloblalStatistic>();

            int durationMilliSeconds = 0;
            if (durationSeconds <= 0)
            {
                durationMilliSeconds = 35000;
            }
            else
            {
                durationMilliSeconds = durationSeconds * 1000;
            }

            //Set Timer to collect performance values
            SetCollectTimer(durationMilliSeconds);
            // Unlike the other averaged methods, the timer starts before the connection is
            // checked, which is why the not-connected branch below stops it before throwing.
            if (_ActivateRanorexOutput)
                Report.Info(string.Format("Waiting for GTect CustomAction with global framerate of Host:{0} for {1} seconds", hostName, durationSeconds));

            // Looked up after the timer is running, so any time spent here counts against the
            // window.
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");
            // Check Statistic is required
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                // Collect performance values until duration is over
                while (!_collectPerformanceValueTimeout)
                {
                    // Loops until the timer has aborted the wait and set the flag; null results
                    // are logged and the wait is retried.
                    CustomAction myResultString = GCoreConnection.WaitForCustomAction(hostName, GTectGlobalStatisticId, "") as CustomAction;
                    if (myResultString != null)
                    {
                        string stringValue = myResultString.String;
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        gTectGloblalStatistic = serializer.Deserialize<GTectGloblalStatistic>(stringValue);
                        // The client name lands on the averaged object's GTectPerformance and is
                        // overwritten by each sample.
                        gTectGloblalStatisticAveraged.GTectPerformance.ClientName = myResultString.Parameters["ClientHost"].AsString();
                        listGTectGloblalStatistics.Add(gTectGloblalStatistic);
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                            Report.Info("Stopped collecting values");
                    }
                }

                GCoreConnection.AbortWaitingForAction();
                _collectPerformanceValueTimeout = false;

                //Calc average value
                foreach (GTectGloblalStatistic status in listGTectGloblalStatistics)
                {
                    // AveragedValues serves as the sample count, raised once for each buffered
                    // sample.
                    gTectGloblalStatisticAveraged.GTectPerformance.AveragedValues++;
                    gTectGloblalStatisticAveraged.GTectPerformance.ImageCountSummary += status.GTectPerformance.ImageCountSummary;
                    gTectGloblalStatisticAveraged.GTectPerformance.CompressedDataHandled += status.GTectPerformance.CompressedDataHandled;
                }
                if (gTectGloblalStatisticAveraged.GTectPerformance.AveragedValues > 0)
                {
                    //Data received, averaging collected values
                    gTectGloblalStatisticAveraged.GTectPerformance.CompressedDataHandled /= gTectGloblalStatisticAveraged.GTectPerformance.AveragedValues;
                    gTectGloblalStatisticAveraged.GTectPerformance.ImageCountSummary /= gTectGloblalStatisticAveraged.GTectPerformance.AveragedValues;
                    gTectGloblalStatisticAveraged.GTectPerformance.LastCheckTime = DateTimeOffset.Now.ToString();
                }
                else
                {
                    // Null signals "no data". Callers that dereference the result directly will
                    // throw.
                    gTectGloblalStatisticAveraged = null;
                }
            }
            else
            {
                // Stopping the timer here keeps it from firing later and setting the shared flag,
                // which would make the next timed collection end at once.
                _collectPerformanceValueTimer.Stop();
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                throw new Exception(Properties.Resources.Error_NotConnected);
            }
            return gTectGloblalStatisticAveraged;
        }

        /// <summary>
        /// Averages analysis figures per channel, keyed by the channel's GlobalNumber, over
        /// durationSeconds with a default of 35 s.
        /// </summary>
        public GTectPerformanceAllChannels GetGTectChannelStatistic(string clientName, int durationSeconds)
        {
            // Takes each deserialized sample in turn; only the list below keeps them all.
            GTectPerformanceAllChannels gTectPerformance = new GTectPerformanceAllChannels();
            // The returned object: it takes the client name during collection and the averaged
            // channel list at the end.
            GTectPerformanceAllChannels gTectPerformanceAllChannels = new GTectPerformanceAllChannels();
            // One accumulator per distinct GlobalNumber, in the order the numbers first appear.
            List<GTectChannelPerformance> listGTectChannelPerformance = new List<GTectChannelPerformance>();
            List<GTectPerformanceAllChannels> listGTectPerformanceAllChannels = new List<GTectPerformanceAllChannels>();

            int durationMilliSeconds = 0;
            if (durationSeconds <= 0)
            {
                durationMilliSeconds = 35000;
            }
            else
            {
                durationMilliSeconds = durationSeconds * 1000;
            }
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");

            // Check Statistic is required
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                //Set Timer to collect performance values
                SetCollectTimer(durationMilliSeconds);
                if (_ActivateRanorexOutput)
                    Report.Info(string.Format("Waiting for GTect CustomActions with channel framerate of Host:{0} for {1}", hostName, durationSeconds));

                // Collect performance values until duration is over
                while (!_collectPerformanceValueTimeout)
                {
                    CustomAction myResultString = GCoreConnection.WaitForCustomAction(hostName, GTectChannelStatisticId, "") as CustomAction;
                    if (myResultString != null)
                    {
                        string stringValue = myResultString.String;
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        gTectPerformance = serializer.Deserialize<GTectPerformanceAllChannels>(stringValue);
                        gTectPerformanceAllChannels.ClientName = myResultString.Parameters["ClientHost"].AsString();
                        listGTectPerformanceAllChannels.Add(gTectPerformance);
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                            Report.Info("Stopped collecting Actions");
                    }
                }

                GCoreConnection.AbortWaitingForAction();
                _collectPerformanceValueTimeout = false;

                //Calc average value
                foreach (GTectPerformanceAllChannels channels in listGTectPerformanceAllChannels)
                {
                    foreach (GTectChannelPerformance channel in channels.GTectChannelPerformance)
                    {
                        // Matching is by exact GlobalNumber, so two entries with the same number
                        // in one sample merge into one accumulator and both count toward its
                        // average.
                        int index = listGTectChannelPerformance.FindIndex(x => x.MediaChannel.GlobalNumber == channel.MediaChannel.GlobalNumber);
                        if (index == -1)
                        {
                            GTectChannelPerformance channelPerformance = new GTectChannelPerformance();
                            channelPerformance.MediaChannel = new MediaChannel();
                            listGTectChannelPerformance.Add(channelPerformance);
                            // Identity fields come from the first sample. The numeric fields start
                            // at its values and later samples add to them.
                            channelPerformance.MediaChannel.GlobalNumber = channel.MediaChannel.GlobalNumber;
                            channelPerformance.MediaChannel.GUID = channel.MediaChannel.GUID;
                            channelPerformance.MediaChannel.ID = channel.MediaChannel.ID;
                            channelPerformance.ImagesPerSecond = channel.ImagesPerSecond;
                            channelPerformance.MediumTimeAnalyzing = channel.MediumTimeAnalyzing;
                            channelPerformance.MediumTimeDecompress = channel.MediumTimeDecompress;
                            channelPerformance.Summary = channel.Summary;
                            channelPerformance.AveragedValues++;
                        }
                        else
                        {
                            listGTectChannelPerformance[index].ImagesPerSecond += channel.ImagesPerSecond;
                            listGTectChannelPerformance[index].MediumTimeAnalyzing += channel.MediumTimeAnalyzing;
                            listGTectChannelPerformance[index].MediumTimeDecompress += channel.MediumTimeDecompress;
                            listGTectChannelPerformance[index].Summary += channel.Summary;
                            listGTectChannelPerformance[index].AveragedValues++;
                        }
                    }
                }
                // Every entry was created with AveragedValues at 1, so this division never divides
                // by zero.
                foreach (GTectChannelPerformance channel in listGTectChannelPerformance)
                {
                    // For example ImagesPerSecond values of 12 and 14 over two samples sum to 26
                    // and become 13.
                    channel.ImagesPerSecond /= channel.AveragedValues;
                    channel.MediumTimeAnalyzing /= channel.AveragedValues;
                    channel.MediumTimeDecompress /= channel.AveragedValues;
                    channel.Summary /= channel.AveragedValues;
                    // The check time is stored on the MediaChannel object, not on the performance
                    // entry itself.
                    channel.MediaChannel.LastCheckTime = DateTimeOffset.Now.ToString();
                }

                // With no samples this is an empty list, so the result is never null on the
                // connected path.
                gTectPerformanceAllChannels.GTectChannelPerformance = listGTectChannelPerformance;
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: {1}", ToString(), Properties.Resources.Error_NotConnected));
                throw new Exception(Properties.Resources.Error_NotConnected);
            }

            return gTectPerformanceAllChannels;

        }

        /// <summary>
        /// Reuses one timer per instance. Stop followed by Start restarts the countdown, so
        /// leftover time from a previous run is discarded.
        /// </summary>
        private void SetCollectTimer(int duration)
        {
            // The timer and its Elapsed handler are set up only on first use, so later calls never
            // attach a second handler.
            if (_collectPerformanceValueTimer == null)
            {
                // System.Timers.Timer rejects an interval of zero or less; every caller replaces
                // zero and negative inputs with a default before calling.
                _collectPerformanceValueTimer = new Timer(duration);
                _collectPerformanceValueTimer.Elapsed += OnPerformanceValueTimer;
                _collectPerformanceValueTimer.AutoReset = true;
            }
            else
            {
                // Each collection sets its own window here, and that interval stays in place until
                // the next call changes it.
                _collectPerformanceValueTimer.Interval = duration;
            }
            _collectPerformanceValueTimer.Stop();
            _collectPerformanceValueTimer.Start();
        }
    }

}
