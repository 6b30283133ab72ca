/*
 * Drives server-side setup changes for automated test steps: importing a setup file, sending the
 * setup to the server, creating a database, and switching or tuning channel settings for media,
 * live stream, permanent recording, GTect and LiveStreamReader plugins. Each public method takes
 * its arguments as strings and converts them through AutomationHelperFunctions. It then fetches
 * the connection from the GCoreServerHelper given to the constructor, checks that its Status is
 * cstConnect, and makes either one connection call or a loop of per-channel calls. Messages go to
 * the Ranorex Report, mostly gated by ActivateRanorexOutput. Once a method reaches its connection
 * check, a null or unconnected connection throws with the not-connected resource text; other
 * failures either throw, only log and move on to the next channel, or, in the two frame-rate
 * getters, return 0.
 */
using System;
using System.IO;
using FensaVio.Properties;

using Common;


using Ranorex;

namespace FensaVio.PLCAutomation
{
    /// <summary>
    /// Keeps no connection of its own: every method that reaches the server asks
    /// _gcoreServerHelper.GetConnection() anew instead of caching the result, so calls may be made
    /// in any order once the helper holds a connected connection.
    /// </summary>
    public class GCoreSetupHelper
    {
        #region Standard functions
        /// <summary>
        /// The helper is stored without a null check; with null, any method that reaches the helper
        /// fails with a NullReferenceException rather than the not-connected exception.
        /// </summary>
        public GCoreSetupHelper(GCoreServerHelper connectionBase)
        {
            _gcoreServerHelper = connectionBase;
        }

        #endregion

        #region Variables
        /// <summary>
        /// Sole source of the connection and, in CreateDatabaseOnFirstPossibleVolume, of the
        /// GCoreVerificationHelper used to look for an existing database.
        /// </summary>
        GCoreServerHelper _gcoreServerHelper;
        /// <summary>
        /// Defaults to true. It silences most Report calls but not all: the Report.Error lines in
        /// the catch blocks of import and send, and the three outcome reports of
        /// AddAndActivateGTectFailoverChannelsToSetup, are written regardless. Exceptions are
        /// thrown whatever its value.
        /// </summary>
        bool _ActivateRanorexOutput = true;
        #endregion

        #region Properties
        /// <summary>
        /// Setting this to false only changes reporting; control flow, return values and thrown
        /// exceptions stay the same.
        /// </summary>
        public bool ActivateRanorexOutput { get { return _ActivateRanorexOutput; } set { _ActivateRanorexOutput = value; } }
        #endregion

        #region Setup Functions

        /// <summary>
        /// Asks the connected server to import the setup at folder/filename and throws when the
        /// connection is not up, when ImportSetup returns false, or when it throws, so a caller
        /// that returns normally knows the import reported success.
        /// </summary>
        public void ImportGCoreSetupFromFile(string folder, string filename)
        {
            // Path.Combine ignores folder when filename is rooted, and throws
            // ArgumentNullException when either argument is null, before anything is logged.
            string filePath = Path.Combine(folder, filename);
            bool result = false;
            if (_ActivateRanorexOutput)
            {
                Report.Info(string.Format("Importing setup from {0}", filePath));
            }
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            // The null-conditional makes a null connection compare unequal to cstConnect, so it
            // takes the same not-connected branch as a disconnected one.
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                try
                {
                    result = connection.ImportSetup(filePath);
                }
                catch (Exception ex)
                {
                    // This Report.Error is written even when ActivateRanorexOutput is false; the
                    // exception is then turned into result = false so that it ends in the same
                    // throw as a false return.
                    Report.Error(ex.Message);
                    result = false;
                }
                if (result)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info("Setup imported succsefully");
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Failure(string.Format("Could not import setup from {0}", filePath));
                    }
                    // The thrown exception carries only the fixed text; a caught exception's
                    // message reaches the report but is not attached as an inner exception.
                    throw new Exception(string.Format("Could not import setup from {0}", filePath));
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    // The class declares no ToString, so this prefix is the type's full name from
                    // object.ToString.
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Sends the current setup to the connected server, restarting it when restartServer
        /// converts to true, and throws on a false result, an exception from the call, or a missing
        /// connection.
        /// </summary>
        public void SendSetupToServer(string restartServer)
        {
            // The log line below prints the raw restartServer string, not the converted bool, so
            // it shows what the test step passed in.
            bool restart = AutomationHelperFunctions.ConvertStringToBool(restartServer);
            bool result = false;
            if (_ActivateRanorexOutput)
            {
                Report.Info(string.Format("Sending Setup to Server with restart: {0}", restartServer));
            }

            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                try
                {
                    result = connection.SendSetupToServer(restart);
                }
                catch (Exception ex)
                {
                    // As in the import, this error report ignores ActivateRanorexOutput before the
                    // failure is rethrown as a fixed-message exception.
                    Report.Error(ex.Message);
                    result = false;
                }
                if (result)
                {
                    if (_ActivateRanorexOutput)
                    {
                        // connection.Address is read only here, after success, to name the server
                        // that received the setup.
                        Report.Info(string.Format("Sent setup to Server: {0}", connection.Address));
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Failure(string.Format("Could not send setup to Server"));
                    }
                    throw new Exception(string.Format("Could not send setup to Server"));
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Creates a database on the first volume the server picks and returns true only when that
        /// happened. Returns false without any report when a database already exists and
        /// alsoIfExists converts to false, and throws when creation yields no volume or the
        /// connection is missing.
        /// </summary>
        public bool CreateDatabaseOnFirstPossibleVolume(string alsoIfExists)
        {
            bool result = false;
            bool createAlsoIfExists = AutomationHelperFunctions.ConvertStringToBool(alsoIfExists);
            bool dbExists = false;
            // The existence check is skipped when creation is forced, so dbExists stays false and
            // only createAlsoIfExists decides.
            if (!createAlsoIfExists)
            {
                // This verification runs before the connection status below is checked, so any
                // error it raises surfaces ahead of the not-connected exception.
                dbExists = _gcoreServerHelper.GCoreVerificationHelper.VerifyDatabaseExists();
            }

            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // Example: alsoIfExists "false" and an existing database gives false || !true, so
                // nothing is created and result stays false; alsoIfExists "true" always enters and
                // tries to create.
                if (createAlsoIfExists || !dbExists)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info("Trying to create database on first possible disk drive...");
                    }
                    // The returned string names the volume used; null or empty is treated as
                    // failure.
                    string volumeString = connection.CreateDatabaseOnFirstFreeVolume();
                    if (!string.IsNullOrEmpty(volumeString))
                    {
                        result = true;
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info(string.Format("Created database on drive {0}", volumeString));
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Error("Could not create database");
                        }
                        // A failed creation throws instead of returning false, so false from this
                        // method means only that creation was skipped.
                        throw new Exception("Could not create database");
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
            return result;
        }
        #endregion

        #region Plugin Config Functions
        /// <summary>
        /// Sets the media-channel activation of a whole range in one SetupActivateMediaChannels
        /// call and throws when that call returns false. Unlike the other channel methods, it
        /// validates its numbers before touching the connection.
        /// </summary>
        public void ActivateMediaChannelsInSetup(string startGlobalChannelNumber, string counter, string activate)
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            bool activateChannels = AutomationHelperFunctions.ConvertStringToBool(activate);
            
            // Reached with both values at least 1 after conversion; otherwise the method only
            // warns and returns, without checking the connection at all, so a bad input never
            // throws here even when disconnected.
            if (startGlobalNumber > 0 && cnt > 0)
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Info(string.Format("Setting {0} channels in setup to {1} beginning from global channel number {2}", cnt, activate, startGlobalChannelNumber));
                }

                FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();

                if (connection?.Status == ConnectionStatus.cstConnect)
                {
                    // The range is passed as start plus count; how the server maps it to channels
                    // is decided by SetupActivateMediaChannels.
                    if (connection.SetupActivateMediaChannels(startGlobalNumber, cnt, activateChannels))
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info(string.Format("Set channels to {0}", activate));
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Failure(string.Format("Could not set channels to {0}", activate));
                        }
                        // Thrown whether or not the failure was reported, so the test step fails
                        // even with reporting off.
                        throw new Exception(string.Format("Could not set channels to {0}", activate));
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                    }
                    throw new Exception(Resources.Error_NotConnected);
                }
            }
            else
            {
                // Covers zero, negative, and any input ConvertStringToInt64 turned into a value
                // below 1, not only empty strings.
                if (_ActivateRanorexOutput)
                {
                    Report.Warn(string.Format("Did not set any channels to {0} due to one of the folling values was empty: startGlobalNumber: {1}; counter:{2}", activate, startGlobalChannelNumber, counter));
                }
            }
        }

        /// <summary>
        /// Sets the live stream frame rate of every channel in one server call. fps at or below 0
        /// and a zero count of changed channels are only logged; only a missing connection throws.
        /// </summary>
        public void SetLiveStreamFrameRateAllChannels(string frameRate)
        {
            double fps = AutomationHelperFunctions.ConvertStringToDouble(frameRate);
            int frameRateInMs = 0;
            int result = 0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // The connection is checked before fps, so a disconnected server throws even when
                // fps is 0.
                if (fps > 0)
                {
                    // The server takes a frame interval in milliseconds: fps 25 gives 40, fps 30
                    // gives 33.33 rounded to 33, and fps 16 gives 62.5, which Convert.ToInt32
                    // rounds to the even 62. An fps so small that 1000/fps exceeds int range makes
                    // Convert.ToInt32 throw OverflowException.
                    frameRateInMs = Convert.ToInt32(1000 / fps);
                    // The return value is read as the number of channels changed; anything above 0
                    // counts as success.
                    result = connection.SetupSetLiveStreamFrameRateOfAllChannels(frameRateInMs);
                    if (result > 0)
                    {
                        if (_ActivateRanorexOutput)
                        {
                            // The count and the caller's original frameRate string are reported,
                            // not the rounded millisecond value.
                            Report.Info(string.Format("Set frame rate of {0} to {1} fps", result, frameRate));
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info("Did not change any channel frame rate");
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Did not change any channel frame rate due to fps was {0}", frameRate));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Sets the live stream frame rate channel by channel over a contiguous range of global
        /// numbers. A channel that refuses the change is only logged and the loop carries on, so
        /// the method never throws for a single channel.
        /// </summary>
        public void SetLiveStreamFrameRateChannels(string startGlobalChannelNumber, string counter, string frameRate)
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            double fps = AutomationHelperFunctions.ConvertStringToDouble(frameRate);
            int frameRateInMs =0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // All three values must be positive after conversion; otherwise nothing is sent
                // and only an info message is written.
                if (startGlobalNumber > 0 && cnt > 0 && fps > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Changing framerate starting from channel {0} to channel {1} to {2} fps",startGlobalNumber,cnt, fps));
                    }
                    // Covers startGlobalNumber up to startGlobalNumber + cnt - 1: start 5 with
                    // counter 3 visits channels 5, 6 and 7.
                    for (long i = startGlobalNumber; i < (startGlobalNumber + cnt); i++)
                    {
                        // Same interval as the all-channels method, e.g. 25 fps becomes 40 ms; the
                        // value does not depend on i, so every channel in the range gets the same
                        // interval.
                        frameRateInMs = Convert.ToInt32(1000 / fps);
                        // A false return is written with Report.Info rather than Failure, so a
                        // partly applied range still lets the test step pass.
                        if (connection.SetupSetLiveStreamFrameRateOfChannel(i, frameRateInMs))
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Set live stream frame rate of channel {0} to {1} fps",i,frameRate));
                            }
                        }
                        else
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Could not change recording frame rate of channel {0}", i));
                            }
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info("Did not change any channel frame rate due to one of the following values was not correct: \n"+
                            string.Format("startGlobalChannelNumber: {0}\n",startGlobalChannelNumber)+
                            string.Format("counter: {0}\n",counter)+
                            string.Format("fps {0}",frameRate));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Switches live streaming on or off channel by channel over startGlobalChannelNumber ..
        /// startGlobalChannelNumber + counter - 1, logging each channel's outcome and continuing
        /// past refusals.
        /// </summary>
        public void ActivateLiveStreamChannels(string startGlobalChannelNumber, string counter, string activate) 
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            bool activateChannels = AutomationHelperFunctions.ConvertStringToBool(activate);
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // Validation comes after the connection check here, so a disconnected server
                // throws even when the numbers are 0.
                if (startGlobalNumber > 0 && cnt > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Changing framerate starting from channel {0} to channel {1} to {2}", startGlobalNumber, cnt, activate));
                    }
                    for (long i = startGlobalNumber; i < (startGlobalNumber + cnt); i++)
                    {
                        // Each channel is a separate server call; a refusal on one channel does
                        // not stop the remaining ones.
                        if (connection.SetupActivateLiveStreamOfChannel(i, activateChannels))
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Set live stream of channel {0} to {1}", i, activateChannels));
                            }
                        }
                        else
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Could not change recording frame rate of channel {0}", i));
                            }
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info("Did not change any channel frame rate due to one of the following values was not correct: \n" +
                            string.Format("startGlobalChannelNumber: {0}\n", startGlobalChannelNumber) +
                            string.Format("counter: {0}\n", counter));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Permanent-recording counterpart of SetLiveStreamFrameRateAllChannels: one server call
        /// for all channels with the same millisecond conversion and the same rule that only a
        /// missing connection throws.
        /// </summary>
        public void SetPermanentRecordingFrameRateAllChannels(string frameRate)
        {
            double fps = AutomationHelperFunctions.ConvertStringToDouble(frameRate);
            int frameRateInMs = 0;
            int result = 0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                if (fps > 0)
                {
                    // Example: frameRate "12.5" gives 1000 / 12.5 = 80 ms.
                    frameRateInMs = Convert.ToInt32(1000 / fps);
                    // As for live stream, a positive return is taken as the number of channels
                    // changed; 0 or less is only logged.
                    result = connection.SetupSetPermanentRecordingFrameRateOfAllChannels(frameRateInMs);
                    if (result > 0)
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info(string.Format("Set frame rate of {0} to {1} fps", result, frameRate));
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info("Did not change any channel frame rate");
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Did not change any channel frame rate due to fps was {0}", frameRate));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Sets the permanent recording frame rate for each channel in the range, one call per
        /// channel, using the same interval conversion and range rule as the live stream version.
        /// </summary>
        public void SetPermanentRecordingFrameRateChannels(string startGlobalChannelNumber, string counter, string frameRate)
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            double fps = AutomationHelperFunctions.ConvertStringToDouble(frameRate);
            int frameRateInMs = 0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // Any of the three values at 0 or below skips the loop and logs all three raw
                // input strings for diagnosis.
                if (startGlobalNumber > 0 && cnt > 0 && fps > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Changing framerate starting from channel {0} to channel {1} to {2} fps", startGlobalNumber, cnt, fps));
                    }
                    // Example: start 1 with counter 4 visits channels 1 through 4; a counter of 0
                    // never gets here because of the check above.
                    for (long i = startGlobalNumber; i < (startGlobalNumber + cnt); i++)
                    {
                        frameRateInMs = Convert.ToInt32(1000 / fps);
                        // A refused channel is logged and skipped, not retried, and does not raise
                        // an exception.
                        if (connection.SetupSetPermanentRecordingFrameRateOfChannel(i, frameRateInMs))
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Set recording frame rate of {0} to {1} fps", i, frameRate));
                            }
                        }
                        else
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Could not change recording frame rate of channel {0}", i));
                            }
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info("Did not change any channel frame rate due to one of the following values was not correct: \n" +
                            string.Format("startGlobalChannelNumber: {0}\n", startGlobalChannelNumber) +
                            string.Format("counter: {0}\n", counter) +
                            string.Format("fps {0}", frameRate));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Switches permanent recording on or off per channel over the range, reporting success or
        /// refusal for each and never throwing for a single channel.
        /// </summary>
        public void ActivatePermanentRecordingChannels(string startGlobalChannelNumber, string counter, string activate)
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            bool activateChannels = AutomationHelperFunctions.ConvertStringToBool(activate);

            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                if (startGlobalNumber > 0 && cnt > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Changing framerate starting from channel {0} to channel {1} to {2}", startGlobalNumber, cnt, activate));
                    }
                    for (long i = startGlobalNumber; i < (startGlobalNumber + cnt); i++)
                    {
                        // The converted bool, not the raw activate string, is sent and appears in
                        // the per-channel messages.
                        if (connection.SetupActivatePermanentRecordingOfChannel(i, activateChannels))
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Set recording of channel {0} to {1}",i,activateChannels));
                            }
                        }
                        else
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Could not set recording of channel {0} to {1}", i, activateChannels));
                            }
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info("Did not activate any channel due to one of the following values was not correct: \n" +
                            string.Format("startGlobalChannelNumber: {0}\n", startGlobalChannelNumber) +
                            string.Format("counter: {0}\n", counter));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Reads one channel's live stream frame rate from the server. Any exception from the read
        /// is reported (only when the flag is on) and swallowed, so the method then returns 0, the
        /// same value a caller would see for a genuine 0 fps.
        /// </summary>
        public double GetLiveStreamFrameRate(string globalNumber)
        {
            // The channel number is not range-checked; whatever ConvertStringToInt64 produces is
            // passed to the server.
            long channelNumber = AutomationHelperFunctions.ConvertStringToInt64(globalNumber);
            double result = 0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Info(string.Format("Reading Framerate of channel {0} from {1}", channelNumber, connection.Address));
                }
                try
                {
                    // The value is returned as the server gives it; no millisecond conversion
                    // happens here, unlike the setters.
                    result = connection.SetupGetLiveStreamFrameRate(channelNumber);
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Framerate of channel {0} from {1} is {2} fps", channelNumber, connection.Address, result));
                    }
                }
                catch (Exception ex)
                {
                    // With reporting off, a failed read leaves no trace at all and the caller just
                    // gets 0.
                    if (_ActivateRanorexOutput)
                    {
                        Report.Failure(ex.Message);
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
            return result;
        }

        /// <summary>
        /// Permanent-recording twin of GetLiveStreamFrameRate: not-connected throws, a failed read
        /// is reported when enabled and returns 0.
        /// </summary>
        public double GetPermanentRecordingFrameRate(string globalNumber)
        {
            long channelNumber = AutomationHelperFunctions.ConvertStringToInt64(globalNumber);
            double result = 0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Info(string.Format("Reading Framerate of channel {0} from {1}", channelNumber, connection.Address));
                }
                try
                {
                    // Same pattern as the live stream read: the result is returned unchanged and
                    // the log shows it in fps.
                    result = connection.SetupGetPermanentRecordingFrameRate(channelNumber);
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Framerate of channel {0} from {1} is {2} fps", channelNumber, connection.Address, result));
                    }
                }
                catch (Exception ex)
                {
                    // The exception is not rethrown, so callers needing to detect a failed read
                    // must treat 0 as suspect.
                    if (_ActivateRanorexOutput)
                    {
                        Report.Failure(ex.Message);
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
            return result;
        }
        #endregion

        #region GTect Plugin Functions
        /// <summary>
        /// Adds GTect failover channels over a range and activates them in one server call, then
        /// compares the returned count with the requested one. A short or zero count only warns and
        /// never throws.
        /// </summary>
        public void AddAndActivateGTectFailoverChannelsToSetup(string startGlobalChannelNumber, string counter)
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);

            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();

            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // Validation follows the connection check; zero or negative values only warn.
                if (startGlobalNumber > 0 && cnt > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Adding {0} GTect channels to setup beginning from global channel number {1}", cnt, startGlobalChannelNumber));
                    }

                    // The returned int is read as the number of channels activated and is compared
                    // with the long cnt.
                    int result = connection.SetupAddAndActivateGTectFailoverChannels(startGlobalNumber, cnt);

                    // The reports in this if/else chain are written even when
                    // ActivateRanorexOutput is false.
                    if (result == cnt)
                    {
                        Report.Info(string.Format("{0} channels activated", result));
                    }
                    else if(result >0 && result < cnt)
                    {
                        Report.Warn(string.Format("{0} GTect channels of required {1} activated", result, cnt));
                    }
                    else
                    {
                        // Also reached when result exceeds cnt, since neither earlier branch
                        // covers that case.
                        Report.Warn("Could not activate any channels. Maybe they where already active.");
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Warn(string.Format("Did not activate any GTect channels due to one of the folling values was empty: startGlobalNumber: {0}; counter:{1}", startGlobalChannelNumber, counter));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Sets activation and a VCA algorithm for a range of GTect channels in one server call and
        /// grades the returned count against the requested one. Only a missing connection throws;
        /// partial or zero results just warn.
        /// </summary>
        public void ActivateGTectChannelsInSetup(string startGlobalChannelNumber, string counter, string activate, string vCAAlgorithm)
        {
            long startGlobalNumber = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            bool activateChannels = AutomationHelperFunctions.ConvertStringToBool(activate);
            // The algorithm is parsed before the connection is fetched; an unrecognised name
            // becomes VCAAlgorithm.unknown and is still sent to the server.
            FensaVioConnectionClass.VCAAlgorithm algorithm = GetVCAAlgorithmFromString(vCAAlgorithm);
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                if (startGlobalNumber > 0 && cnt > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Setting {0} of {1} GTect channels in setup to {2} beginning from global channel number {3}", vCAAlgorithm, cnt, activate, startGlobalChannelNumber));
                    }

                    // The returned int is treated as the number of channels changed.
                    int result = connection.SetupActivateGTectChannels(startGlobalNumber, cnt, activateChannels, algorithm);

                    if (result == cnt)
                    {

                        if (_ActivateRanorexOutput)
                        {
                            Report.Info(string.Format("{0} channels set to {1}", result, activate));
                        }
                    }
                    else if (result > 0 && result <=cnt)
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Warn(string.Format("{0} channels of required {1} set to {2}",result, cnt, activate));
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Warn(string.Format("Could not set any channels to {0}", activate));
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Warn(string.Format("Did not set any GTect channels to {0} due to one of the folling values was empty: startGlobalNumber: {1}; counter:{2}", activate, startGlobalChannelNumber, counter));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }
        /// <summary>
        /// Maps an algorithm name to its enum value by exact, case-sensitive match: "VMD" maps but
        /// "vmd" does not. Any other text, an empty string, or null falls to default and yields
        /// unknown without an error.
        /// </summary>
        private FensaVioConnectionClass.VCAAlgorithm GetVCAAlgorithmFromString(string vCAAlgorithm)
        {
            switch (vCAAlgorithm)
            {
                case "AD":
                    return FensaVioConnectionClass.VCAAlgorithm.AD;

                case "VMD":
                    return FensaVioConnectionClass.VCAAlgorithm.VMD;

                case "SV":
                    return FensaVioConnectionClass.VCAAlgorithm.SV;

                case "VMX":
                    return FensaVioConnectionClass.VCAAlgorithm.VMX;

                default:
                    return FensaVioConnectionClass.VCAAlgorithm.unknown;
            }
        }
        #endregion

        #region PlayBack Video Decoder Plugin Functions

        /// <summary>
        /// Points every LiveStreamReader plugin at one global number in a single server call and
        /// reports how many it changed. The count is only logged, so a return of 0 still passes.
        /// </summary>
        public void SetAllLiveStreamReaderGlobalNumber(string globalNumber)
        {
            // The converted long is narrowed to int; a value beyond int range throws
            // OverflowException here, before any connection check or report.
            int lsrGlobalNumber = Convert.ToInt32(AutomationHelperFunctions.ConvertStringToInt64(globalNumber));
            int result = 0;
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // Zero or negative (including whatever the converter yields for unusable input)
                // only warns; the connection had already been checked above.
                if (lsrGlobalNumber > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Setting all LiveStreamReader channels to global Number {0}",lsrGlobalNumber));
                    }
                    // The result is not inspected for success; it is passed straight into the log
                    // message.
                    result = connection.SetupSetAllLiveStreamReaderGlobalNumber(lsrGlobalNumber);
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Changed global number of {0} LiveStreamReader Plugins to {1}", result, globalNumber));
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Warn(string.Format("Did not change any LiveStreamReader channels due to global number was {0}", lsrGlobalNumber));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Assigns one LiveStreamReader global number to each channel in a range, one server call
        /// per channel, warning on refusals and continuing.
        /// </summary>
        public void SetLiveStreamReaderGlobalNumberChannels(string startGlobalChannelNumber, string counter, string globalNumberLsr)
        {
            long startGlobalNumberChannel = AutomationHelperFunctions.ConvertStringToInt64(startGlobalChannelNumber);
            long cnt = AutomationHelperFunctions.ConvertStringToInt64(counter);
            // Narrowed to int as in SetAllLiveStreamReaderGlobalNumber, so an out-of-range value
            // throws OverflowException before the connection is fetched.
            int startGlobalNumberLsr = Convert.ToInt32(AutomationHelperFunctions.ConvertStringToInt64(globalNumberLsr));
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                // Unlike the other range methods, counter is not checked here: a counter of 0 or
                // less leaves the loop below empty and the method returns without any warning.
                if (startGlobalNumberChannel > 0 && startGlobalNumberLsr > 0)
                {
                    // Example: start 10 with counter 2 sets channels 10 and 11 to the same reader
                    // number.
                    for (long i = startGlobalNumberChannel; i < (startGlobalNumberChannel + cnt); i++)
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info(string.Format("Setting LiveStreamReader of channel {0} to global Number: {1}", i, startGlobalNumberLsr));
                        }
                        // A false return is reported with Report.Warn and the loop moves on to the
                        // next channel.
                        if (connection.SetupSetLiveStreamReaderGlobalNumber(i, startGlobalNumberLsr))
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Info(string.Format("Changed LiveStreamReader of channel: {0} to global number {1}", i, globalNumberLsr));
                            }
                        }
                        else
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Warn(string.Format("Did not change LiveStreamReader of channel: {0} to global number {1}", i, globalNumberLsr));
                            }
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Warn("Did not change any LiveStreamReader channels due one of the following numbers where not correct\n" +
                            string.Format("globalNumberChannel: {0}\n", startGlobalNumberChannel) +
                            string.Format("globalNumberLsr: {0}", startGlobalNumberLsr));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }

        /// <summary>
        /// Single-channel form of SetLiveStreamReaderGlobalNumberChannels: validates both numbers,
        /// makes one call, and warns rather than throws when the server refuses.
        /// </summary>
        public void SetLiveStreamReaderGlobalNumberChannel(string globalNumberChannel, string globalNumberLsr)
        {
            // The channel number passes through Convert.ToInt32 before being stored as long, so a
            // channel number outside int range throws OverflowException even though the variable
            // and the server call take a long.
            long startGlobalNumberChannel = Convert.ToInt32(AutomationHelperFunctions.ConvertStringToInt64(globalNumberChannel));
            int startGlobalNumberLsr = Convert.ToInt32(AutomationHelperFunctions.ConvertStringToInt64(globalNumberLsr));
            FensaVioConnectionClass connection = _gcoreServerHelper.GetConnection();
            if (connection?.Status == ConnectionStatus.cstConnect)
            {
                if (startGlobalNumberChannel > 0 && startGlobalNumberLsr > 0)
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Info(string.Format("Setting LiveStreamReader of channel {0} to global Number: {1}", startGlobalNumberChannel, startGlobalNumberLsr));
                    }
                    // Same call the range method makes in its loop, here for one channel.
                    if (connection.SetupSetLiveStreamReaderGlobalNumber(startGlobalNumberChannel, startGlobalNumberLsr))
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info(string.Format("Changed LiveStreamReader of channel: {0} to global number {1}", startGlobalNumberChannel, globalNumberLsr));
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Warn(string.Format("Did not change LiveStreamReader of channel: {0} to global number {1}", startGlobalNumberChannel, globalNumberLsr));
                        }
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Warn("Did not change any LiveStreamReader channels due one of the following numbers where not correct\n" +
                            string.Format("globalNumberChannel: {0}\n", startGlobalNumberChannel) +
                            string.Format("globalNumberLsr: {0}", startGlobalNumberLsr));
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure(string.Format("{0}: {1}", ToString(), Resources.Error_NotConnected));
                }
                throw new Exception(Resources.Error_NotConnected);
            }
        }
        #endregion
    }
}
