using Ranorex;
using System;
using ALVEZO.Gng.Actions.System;
using ALVEZO.Gng.Actions;

namespace FensaVio.PLCAutomation
{
    /// <summary>
    /// Its only state is the server helper and the output switch; all statistics are fetched fresh
    /// for each check.
    /// </summary>
    public class GCoreVerificationHelper
    {
        private GCoreServerHelper _gcoreServerHelper;
        /// <summary>
        /// Separate from the switch on the statistic helper, so turning this off does not silence
        /// that helper's own reports.
        /// </summary>
        private bool _ActivateRanorexOutput = true;

        public GCoreVerificationHelper(GCoreServerHelper connectionBase)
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
        /// Treats any database size above 0 as existing. It reports a failure but does not throw
        /// when not connected.
        /// </summary>
        public bool VerifyDatabaseExists()
        {
            bool databaseExists = false;

            FensaVioConnectionClass GCoreConnection = _gcoreServerHelper.GetConnection("");
            if (GCoreConnection?.Status == Common.ConnectionStatus.cstConnect)
            {
                // For the log the size is divided by 1000 three times with integer division, so
                // for example 2,500,000,000 shows as 2.
                long databaseSize = GCoreConnection.GetDatabaseSize();
                // Zero and negative sizes both count as no database.
                if (databaseSize > 0)
                {
                    databaseExists = true;
                    if (_ActivateRanorexOutput)
                        Report.Info(String.Format("Database exists. Size: {0} GB", databaseSize / 1000 / 1000 / 1000));
                }
                else
                {
                    if (_ActivateRanorexOutput)
                        Report.Warn("No database found");
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("{0}: Not connected", ToString()));
            }
            return databaseExists;
        }

        /// <summary>
        /// Passes when the 10 s averaged viewer Fps is at least 95% of frameRate, rounded. For
        /// example 25 gives 23.75, which rounds to 24. An empty frameRate leaves the threshold at
        /// 0, so the check always passes.
        /// </summary>
        public void VerifyExpectedGlobalFrameRate(string clientName, string frameRate)
        {
            double expectedFrameRate = 0;
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            // Blocks for a 10 s averaging window before frameRate is parsed, so a malformed rate
            // fails only after that wait.
            ViewerStatistic ViewerStatindividual = _gcoreServerHelper.GCoreStatisticHelper.GetAverageViewerStatistic(hostName, 10);

            if (!String.IsNullOrEmpty(frameRate))
            {
                try
                {
                    expectedFrameRate = Math.Round((Convert.ToDouble(frameRate) * 0.95), 0);
                }
                catch (Exception ex)
                {
                    if (_ActivateRanorexOutput)
                        Report.Failure(ex.Message);
                    // Only the message is carried over; the new exception does not keep the
                    // original type or stack trace.
                    throw new Exception(ex.Message);
                }
            }

            // Fps is the truncated integer mean, so a true mean of 23.9 arrives here as 23 and
            // fails a threshold of 24.
            if (ViewerStatindividual.Fps >= expectedFrameRate)
            {
                if (_ActivateRanorexOutput)
                    Report.Info(String.Format("Framerate: {0} of expected {1} (-5% tolerance {2})", ViewerStatindividual.Fps, frameRate, expectedFrameRate));
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("Framerate: {0} of expected {1} (-5% tolerance {2})", ViewerStatindividual.Fps, frameRate, expectedFrameRate));
                throw new Exception(String.Format("Framerate: {0} of expected {1} (-5% tolerance {2})", ViewerStatindividual.Fps, frameRate, expectedFrameRate));
            }
        }

        /// <summary>
        /// Counts the channels whose name contains "(n)" equal to the camera number, and requires
        /// exactly countConnectionsPerCamera matches. A camera number of 0 is reported as missing
        /// statistics.
        /// </summary>
        public void VerifyCameraIsConnected(string clientName, string globalCameraNumber, string countConnectionsPerCamera)
        {
            long globalCamNumber = AutomationHelperFunctions.ConvertStringToInt64(globalCameraNumber);
            long countConnections = AutomationHelperFunctions.ConvertStringToInt64(countConnectionsPerCamera);
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            // Uses a single sample, not an average, so the count reflects the channel list at one
            // moment.
            MediaChannelStatistic mediaChannelStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetMediaChannelStatistic(hostName);

            if (mediaChannelStatistic != null && globalCamNumber != 0)
            {
                int countCameraConnected = 0;
                foreach (PerformanceStatisticChannel channel in mediaChannelStatistic.MediaChannelStatistics)
                {
                    // A channel name with no number in parentheses yields 0, which never matches
                    // here, because a camera number of 0 was already routed away above.
                    if (GetChannelNumberFromMediaChannelStatistic(channel.MediaChannel) == globalCamNumber)
                    {
                        countCameraConnected++;
                    }
                }
                // An exact match is required: more connections than expected fail just as fewer
                // do.
                if (countCameraConnected == countConnections)
                {
                    if (_ActivateRanorexOutput)
                        Report.Info(string.Format("Camera {0} is connected {1} times", globalCamNumber, countCameraConnected));
                }
                else
                {
                    if (_ActivateRanorexOutput)
                        Report.Failure(string.Format("Camera {0} is connected {1} times. Expected was {2} times", globalCameraNumber, countCameraConnected, countConnections));
                    throw new Exception(string.Format("Camera {0} is connected {1} times. Expected was {2} times", globalCameraNumber, countCameraConnected, countConnections));
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure("Did not receive Channel statistic");
                throw new Exception("Did not receive Channel statistic");
            }
        }

        /// <summary>
        /// Requires an existing database and a non-empty rate. The threshold is 95% of frameRate,
        /// rounded, compared against the database's video samples per second.
        /// </summary>
        public void VerifyExpectedDatabaseFrameRate(string frameRate)
        {
            double expectedFrameRate = 0;
            bool databaseAlreadyExists;
            try
            {
                // Any exception from the existence check counts as no database, so it ends in the
                // "Database does not exist" failure instead.
                databaseAlreadyExists = VerifyDatabaseExists();
            }
            catch
            {
                databaseAlreadyExists = false;
            }

            if (databaseAlreadyExists)
            {
                if (!String.IsNullOrEmpty(frameRate))
                {
                    // Fetched before frameRate is parsed, so the wait for the totals action
                    // happens even when the rate text is invalid.
                    DatabaseTotalStatistic databaseTotalStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetDatabaseTotalStatistic();
                    try
                    {
                        expectedFrameRate = Math.Round((Convert.ToDouble(frameRate) * 0.95), 0);
                    }
                    catch (Exception ex)
                    {
                        if (_ActivateRanorexOutput)
                            Report.Failure(ex.Message);
                        throw new Exception(ex.Message);
                    }

                    // For example a frameRate of 25 gives a threshold of 24, so at least 24 video
                    // samples per second are needed.
                    if (databaseTotalStatistic.VideoSamplesPerSecond >= expectedFrameRate)
                    {
                        if (_ActivateRanorexOutput)
                            Report.Info(String.Format("Framerate: {0} of expected {1} (5% tolerance {2})", databaseTotalStatistic.VideoSamplesPerSecond, frameRate, expectedFrameRate));
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                            Report.Failure(String.Format("Framerate: {0} of expected {1} (5% tolerance {2})", databaseTotalStatistic.VideoSamplesPerSecond, frameRate, expectedFrameRate));
                        throw new Exception(String.Format("Framerate: {0} of expected {1} (5% tolerance {2})", databaseTotalStatistic.VideoSamplesPerSecond, frameRate, expectedFrameRate));
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                        Report.Failure("Given framerate was empty. Verification canceled");
                    throw new Exception("Given framerate was empty. Verification canceled");
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure("Database does not exist");
                throw new Exception("Database does not exist");
            }
        }

        /// <summary>
        /// Uses a 35 s average of the image count. The result can be null when no samples arrive.
        /// An empty frameRate gives a threshold of 0.
        /// </summary>
        public void VerifyExpectedGTectFrameRate(string clientName, string frameRate)
        {
            double expectedFrameRate = 0;
            string hostName = AutomationHelperFunctions.CheckHostName(clientName);
            // Blocks for the full 35 s window before anything else is checked.
            GTectGloblalStatistic gTectGlobalStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetGTectGlobalStatistic(hostName, 35);

            if (!String.IsNullOrEmpty(frameRate))
            {
                try
                {
                    expectedFrameRate = Math.Round((Convert.ToDouble(frameRate) * 0.95), 0);
                }
                catch (Exception ex)
                {
                    if (_ActivateRanorexOutput)
                        Report.Failure(ex.Message);
                    throw new Exception(ex.Message);
                }
            }
            // The null check comes after parsing, so a malformed frameRate throws its own error
            // first, even when no statistic arrived.
            if (gTectGlobalStatistic == null)
            {
                if (_ActivateRanorexOutput)
                    Report.Failure("Did not receive GTect statistic. Framerate could not be verified");
                throw new Exception("Did not receive GTect statistic. Framerate could not be verified");
            }
            // ImageCountSummary here is the mean across samples, not a running total.
            if (gTectGlobalStatistic.GTectPerformance.ImageCountSummary >= expectedFrameRate)
            {
                if (_ActivateRanorexOutput)
                    Report.Info(String.Format("Framerate: {0} of expected {1} (5% tolerance {2})", gTectGlobalStatistic.GTectPerformance.ImageCountSummary, frameRate, expectedFrameRate));
            }
            else
            {
                if (_ActivateRanorexOutput)
                    Report.Failure(String.Format("Framerate: {0} of expected {1} (5% tolerance {2})", gTectGlobalStatistic.GTectPerformance.ImageCountSummary, frameRate, expectedFrameRate));
                throw new Exception(String.Format("Framerate: {0} of expected {1} (5% tolerance {2})", gTectGlobalStatistic.GTectPerformance.ImageCountSummary, frameRate, expectedFrameRate));
            }
        }

        //
        // Helper methods
        //
        private int GetChannelNumberFromMediaChannelStatistic(string channel)
        {
            int globalNo = 0;
            try
            {
                if (!String.IsNullOrEmpty(channel))
                {
                    // Splitting on both brackets puts the text between them at index 1; for
                    // example "Cam(3)" gives "Cam", "3" and "" and returns 3, while a name without
                    // "(" has no index 1 and throws.
                    globalNo = Convert.ToInt32(channel.Split(new char[] { '(', ')' })[1]);
                }
            }
            catch (Exception ex)
            {
                // Any failure to find or parse the number is reported and swallowed, and the
                // method returns 0.
                if (_ActivateRanorexOutput)
                    Report.Failure("GCoreServerHelper:" + ex.Message);
            }
            return globalNo;
        }
    }
}
