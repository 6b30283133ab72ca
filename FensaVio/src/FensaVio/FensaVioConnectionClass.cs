/*
 * Blocks callers until particular server actions arrive, and reads and edits the server's setup
 * through a registry object. Action handlers accept only the action code stored in
 * _ActionToWaitFor, queue the action and signal the shared event. Each WaitFor method sets that
 * code and arms the abort timer, then drains its queue on every wake-up until a match arrives or
 * the timer signals _Timeout. A single code field holds the current wait, so one wait at a time is
 * served. The Setup methods load _registry on first use via ReadSetupFromServer (or ImportSetup)
 * and edit it; SendSetupToServer writes it back and clears it, so the next edit starts from a
 * fresh read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using ALVEZO.Gng.Actions;
using ALVEZO.Gng.Actions.System;
using ALVEZO.Gng.Actions.ViewerNotification;
using ALVEZO.Gng.Wrapper.DBI;
using Gng;
using Gng.GSharedUtilitiesNET;

namespace FensaVio {
    public class FensaVioConnectionClass : GngConnectionBase
    {
        /// <summary>
        /// Each name is passed as a string, through ToString, to
        /// SetGTectFailoverVCAAlgorithmsEnable in SetupActivateGTectChannels, so renaming a member
        /// changes the value sent.
        /// </summary>
        public enum VCAAlgorithm
        {
            unknown,
            AD,
            SV,
            VMD,
            VMX
        };

        #region private members

        /// <summary>
        /// One auto-reset signal is shared by all action handlers, so several actions arriving
        /// before the waiter wakes collapse into one wake-up; the filtered wait loops check every
        /// queued action per wake-up.
        /// </summary>
        private readonly AutoResetEvent _WaitForAction = new AutoResetEvent(false);

        // Registry
        private GngRegistry _registry;

        /// <summary>
        /// The action code that the handlers currently accept. It is 0 outside a wait, so the
        /// handlers stop queuing once a wait has returned.
        /// </summary>
        private int _ActionToWaitFor;
        /// <summary>
        /// Created on the first wait and reused after that. When it elapses, it signals _Timeout.
        /// </summary>
        private System.Timers.Timer _AbortTimer;
        /// <summary>
        /// Set by the timer or by AbortWaitingForAction. It is reset at the start of each wait.
        /// </summary>
        private readonly AutoResetEvent _Timeout = new AutoResetEvent(false);

        /// <summary>
        /// The order matters: WaitAny returns 0 for an action signal and 1 for the timeout, and the
        /// wait loops test for index 1. If both are set, WaitAny reports the lower index, so a
        /// pending action is checked before a timeout.
        /// </summary>
        private AutoResetEvent[] _AutoResetEventQueue;

        // Actions
        private ViewerConnected                  _ViewerConnected;
        /// <summary>
        /// Each queue is replaced with a new, empty one at the start of its wait method, so actions
        /// left over from an earlier wait are dropped.
        /// </summary>
        private ConcurrentQueue<DatabaseRecordingInfoTotal> _DatabaseRecordingInfoTotalQueue;
        private ConcurrentQueue<CustomAction>    _CustomActionQueue;
        private ConcurrentQueue<UserLogin>       _UserLoginQueue;
        #endregion
        public FensaVioConnectionClass(Guid initGUID,
                                    string initName,
                                    string initAddress,
                                    string initUser,
                                    string initPassWrd,
                                    string initComment) 
            : base(initGUID, initName, initAddress, initUser, initPassWrd, initComment) 
        {


            // Built here because WaitHandle.WaitAny needs the action event and the timeout event
            // together as one array.
            _AutoResetEventQueue = new[] { _WaitForAction, _Timeout };   

        }

        /// <summary>
        /// Drops the registry reference loaded by ImportSetup or ReadSetupFromServer, then lets the
        /// base class release the connection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _registry = null;
         
            base.Dispose(disposing);
        }


        protected override void SubscribeActions()
        {

            // to recognize, when the viewer connection is finished.
            bcon_ActionDispatcher.ViewerConnected += OnViewerConnected;
            // All four handlers share one pattern: they compare the incoming code with
            // _ActionToWaitFor, so only the action type the current wait method asked for is
            // queued.
            bcon_ActionDispatcher.DatabaseRecordingInfoTotal += OnDatabaseRecordingInfoTotal;
            bcon_ActionDispatcher.CustomAction += OnCustomAction;
            bcon_ActionDispatcher.UserLogin += OnUserLogin;


            base.SubscribeActions();

            int[] ints = { 1203, 1260, 1008, 1003 };  // 1260=DatabaseRecordingInfoTotal, CustomAction = 1008, UserLogin = 1003
            // This list includes the codes the wait methods put in _ActionToWaitFor: 1008, 1260
            // and 1003.
            bcon_GscPLC.SubscribeActions(ints);


        }


        /// <summary>
        /// Stops the timer before signalling, so a single elapse ends the wait even though the
        /// timer has AutoReset set.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            _AbortTimer.Stop();
            _Timeout.Set();
        }

        /// <summary>
        /// Keeps only the most recent matching action rather than queuing it. No wait method in
        /// this class sets a ViewerConnected code.
        /// </summary>
        private void OnViewerConnected(object sender, ViewerConnected action)
        {
            if (_ActionToWaitFor == action.ActionCode)
            {
                _ViewerConnected = action;
                _WaitForAction.Set();
            }
        }

        private void OnDatabaseRecordingInfoTotal(object sender, DatabaseRecordingInfoTotal action)
        {
            if (_ActionToWaitFor == action.ActionCode)
            {
                _DatabaseRecordingInfoTotalQueue.Enqueue(action);
                _WaitForAction.Set();
            }
        }

        private void OnCustomAction(object sender, CustomAction action)
        {
            if (_ActionToWaitFor == action.ActionCode)
            {
                _CustomActionQueue.Enqueue(action);
                _WaitForAction.Set();
            }
        }

        private void OnUserLogin(object sender, UserLogin action)
        {
            if (_ActionToWaitFor == action.ActionCode)
            {
                _UserLoginQueue.Enqueue(action);
                _WaitForAction.Set();
            }
        }

        /// <summary>
        /// Waits up to 35 seconds for a custom action that matches every given filter, and returns
        /// it. Returns null on timeout. If both id and customString are empty, it returns null at
        /// once without waiting. Non-matching actions are dequeued and discarded. Example: with id
        /// 7, an action whose Int is 3 is dropped and the loop keeps waiting.
        /// </summary>
        public GngAction WaitForCustomAction(string clientHost, int id, string customString)
        {
            // The new queue is created before the code is set, so the handler can only enqueue
            // into this wait's queue.
            _CustomActionQueue = new ConcurrentQueue<CustomAction>();
            GngAction action = null;

            _ActionToWaitFor = 1008;
            if ((id != 0) || (!string.IsNullOrEmpty(customString)))
            {
                SetAbortTimer(35000);

                do
                {
                    // Returns when either an action was queued or the timer elapsed. Because the
                    // event is auto-reset, one wake-up may stand for several queued actions.
                    var index = WaitHandle.WaitAny(_AutoResetEventQueue);
                    if (index == 1)
                    {
                        break;
                    }

                    CustomAction customAction;
                    // Drains the queue until a match is found. Leftover actions stay queued for
                    // the next wake-up of this same wait.
                    while (action == null && _CustomActionQueue.TryDequeue(out customAction))
                    {
                        action = CheckCustomActionParameters(customAction, clientHost, id, customString) ? customAction : null;
                    }

                } while (action == null);
            }
            // Cleared on both the success path and the timeout path, so later custom actions are
            // ignored until another wait begins.
            _ActionToWaitFor = 0;
            return action;
        }

        /// <summary>
        /// Waits up to 65 seconds for any DatabaseRecordingInfoTotal action and returns the first
        /// one, with no filtering. Returns null if the timer fires first.
        /// </summary>
        public GngAction WaitForDatabaseRecordingInfoTotalAction()
        {
            _DatabaseRecordingInfoTotalQueue = new ConcurrentQueue<DatabaseRecordingInfoTotal>();
            GngAction action = null;

            _ActionToWaitFor = 1260;
            SetAbortTimer(65000);
            
            do
            {
                var index = WaitHandle.WaitAny(_AutoResetEventQueue);
                if (index == 1)
                {
                    break;
                }

                DatabaseRecordingInfoTotal databaseRecordingInfoTotal;
                // Takes one action per wake-up. Since any action is accepted, the first successful
                // dequeue ends the loop.
                if (_DatabaseRecordingInfoTotalQueue.TryDequeue(out databaseRecordingInfoTotal))
                {
                    action = databaseRecordingInfoTotal;
                }

            } while (action == null);
            _ActionToWaitFor = 0;
            
            return action;
        }

        /// <summary>
        /// Waits up to 60 seconds for a login that matches the host, user and client-type filters.
        /// Returns true on a match and false on timeout. Logins that do not match are discarded.
        /// </summary>
        public bool WaitForUserLogin(string clientHost, string userName, int clientType)
        {
            _UserLoginQueue = new ConcurrentQueue<UserLogin>();
            bool success = false;

            _ActionToWaitFor = 1003;
            SetAbortTimer(60000);

            do
            {
                var index = WaitHandle.WaitAny(_AutoResetEventQueue);
                if (index == 1)
                {
                    success = false;
                    break;
                }
                UserLogin userLogin;
                while (!success && _UserLoginQueue.TryDequeue(out userLogin))
                {
                    success = CheckUserLoginParameters(userLogin, clientHost, userName, clientType);
                }

            } while (!success);

            _ActionToWaitFor = 0;
            return success;
        }

        /// <summary>
        /// Returns the ring-buffer database size as segment count times segment size, or -1 when
        /// the server is not connected. Example: 20 segments of size 1000 give 20000. The result is
        /// in whatever unit the statistics report for the segment size.
        /// </summary>
        public long GetDatabaseSize()
        {
            long segmentSize, segmentCount, count;
            DateTimeOffset dateTime;
            List<GngDbeRingBufferStatistics> ringBufferStats;
            var mode = GngDbeRingBufferStatisticsMode.Default;

            if (bcon_GscServer.IsConnected)
            {
                bcon_GscServer.GetRingBufferStatistics(out segmentSize, out segmentCount, out count, out dateTime, out ringBufferStats, mode);
            }
            else
            {
                return -1;
            }

            // Both values are long, so the product is computed in 64 bits.
            return segmentCount * segmentSize;
        }

        /// <summary>
        /// Tries the non-system volumes in mount-point string order and creates a database
        /// directory on the first one where the server reports Ok. Returns that mount point, or an
        /// empty string if no volume succeeds or the server is not connected.
        /// </summary>
        public string CreateDatabaseOnFirstFreeVolume()
        {
            string newMountPoint = string.Empty;
            GngDbeFileOperationResult fileOperationResult = new GngDbeFileOperationResult();
            List<GngServerVolumeInfo> volumeInfoList = new List<GngServerVolumeInfo>();
            bcon_GscServer.DbeFileOperation(out fileOperationResult, out volumeInfoList, GngDbeFileOperation.GetVolumeInfo);
            // The sort is ordinal by mount-point string, so the first volume tried is the one that
            // sorts lowest, not necessarily the one with the most free space.
            var sortedVolumeInfoList = volumeInfoList.OrderBy(x => x.VolumeMountPoints).ToList();
            
            if (bcon_GscServer.IsConnected && volumeInfoList != null)
            {
                for (int i = 0; i <= sortedVolumeInfoList.Count-1; i++)
                {
                    var volumeInfo = sortedVolumeInfoList[i];
                    if (!volumeInfo.IsSystemVolume)
                    {
                        // Requests 90 percent of the volume's free space. Example: DriveFree of
                        // 500000 gives 450000, since the cast truncates any fraction.
                        bcon_GscServer.DbeFileOperation(out fileOperationResult, out volumeInfoList, GngDbeFileOperation.CreateDatabaseDirectory, volumeInfo.DatabaseSerialNo, volumeInfo.VolumeMountPoints, (long)(volumeInfo.DriveFree * .9));
                        if (fileOperationResult.Result == GngDbeFileOperationResultCode.Ok)
                        {
                            newMountPoint = volumeInfo.VolumeMountPoints;
                            break;
                        }
                    }
                }
            }
            else
            {
                newMountPoint = string.Empty;
            }

            return newMountPoint;
        }

        /// <summary>
        /// Replaces _registry with a new registry filled from a setup file. Returns false if
        /// loading throws for any reason. The loaded registry is then used by the Setup methods and
        /// by SendSetupToServer in place of a server read.
        /// </summary>
        public bool ImportSetup(string file)
        {
            bool success = false;
            _registry = null;
            _registry = bcon_GscServer.CreateRegistry();
            long commentNodeCount = 0;
            try
            {
                // The count of comment nodes is received but not used.
                _registry.LoadFile(file, out commentNodeCount);
                success = true;
            }
            catch (Exception)
            {
                return false;
            }

            return success;
        }

        /// <summary>
        /// Reads the whole setup tree, starting at the root path "/", into a new registry. Returns
        /// false without touching _registry when the server is not connected. The Setup methods
        /// call it when no registry is loaded yet.
        /// </summary>
        public bool ReadSetupFromServer()
        {
            bool success = false;
            if (bcon_GscServer.IsConnected)
            {
                _registry = bcon_GscServer.CreateRegistry();
                GngRegistryReadRequest[] getSystemParamRequest = { new GngRegistryReadRequest("/", 0) };
                _registry.ReadNodes(getSystemParamRequest);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Writes the loaded registry back from the root and saves the setup. Returns false if
        /// nothing was loaded. On success it clears _registry, so the next Setup call reads the
        /// setup from the server again.
        /// </summary>
        public bool SendSetupToServer(bool restartServer)
        {
            var getSystemParamRequest = new [] { new GngRegistryWriteRequest("/", 0) };
            if (_registry != null)
            {
                // The whole tree under "/" is written, so every change made through the Setup
                // methods on this registry is included.
                _registry.WriteNodes(getSystemParamRequest, false);
                _registry.WriteSetup(saveToRegistry: true, saveToRemoteGscClientsSettings: false, saveToRemoteLsrMidSettings: false, restartServer: restartServer);

                // wait until the server is restarted
                if (restartServer)
                    Thread.Sleep(25000);

                // Also cleared after a restart, because the state held locally may no longer match
                // the restarted server.
                _registry = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the Active flag on the channels whose global numbers run from startChannel to
        /// startChannel + count - 1. Example: 5 and 3 give channels 5, 6 and 7. Returns true if at
        /// least one channel was written; missing numbers are skipped. The setup is loaded, and an
        /// exception thrown if that fails, before the range is checked.
        /// </summary>
        public bool SetupActivateMediaChannels(long startChannel, long count, bool activate)
        {
            bool success = false;

            // load the setup if not done yet
            if (_registry == null && !ReadSetupFromServer())
                throw new Exception(Properties.Resources.Error_NotConnected);

            // Used only to map global channel numbers to registry node ids. The edits themselves
            // go through _registry.
            var dlgt = new GSetConfigurationObject(_registry);

            if (startChannel > 0 && count > 0)
            {
                for (long i = startChannel; i < startChannel + count; i++)
                {
                    MediaChannelInfoStruct mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == i);
                    if (mediaChannelInfo != null)
                    {
                        var mediaChannel = _registry.FindNode(mediaChannelInfo.MediaChannel);
                        if (mediaChannel != null)
                        {
                            mediaChannel.WriteBool("Active", activate);
                            success = true;
                        }
                    }                   
                }
            }

            return success;
        }

        /// <summary>
        /// Stores the argument as FrameDistanceInMilliseconds for every media channel, in the first
        /// time range only, and returns how many channels were changed. Example: 200 means one
        /// frame every 200 ms, which SetupGetLiveStreamFrameRate reads back as 5.0. A value of 0 or
        /// less returns 0 without loading the setup.
        /// </summary>
        public int SetupSetLiveStreamFrameRateOfAllChannels(int framerate)
        {
            int count = 0;
            if (framerate > 0)
            {
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                List<Guid> mediaChannelsGuids = new List<Guid>();
                _registry.GetMediaChannels(out mediaChannelsGuids);

                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);

                foreach (var mediaChannelsGuid in mediaChannelsGuids)
                {
                    GngMediaTask mediaTask;
                    bool IsExtensionNode;
                    // Indexing timeRangeGuids[0] needs at least one time range. An empty list
                    // throws ArgumentOutOfRangeException.
                    _registry.GetLiveStreamSettings(mediaChannelsGuid, timeRangeGuids[0], out mediaTask, out IsExtensionNode);
                    mediaTask.DefaultTask.FrameDistanceInMilliseconds = framerate;
                    _registry.SetLiveStreamSettings(mediaChannelsGuid, timeRangeGuids[0], mediaTask, IsExtensionNode);
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Sets the live-stream frame distance of one channel, looked up by global number, in the
        /// first time range. Returns false for a number of 0 or less, for an unknown channel, or if
        /// the lookup throws.
        /// </summary>
        public bool SetupSetLiveStreamFrameRateOfChannel(long globalNumber, int framerate)
        {
            bool success = false;

            if (globalNumber > 0)
            {
                // load the setup if not done yet
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);
                MediaChannelInfoStruct mediaChannelInfo = null;
                try
                {
                    mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumber);
                }
                catch (Exception)
                {
                    return false;
                }

                if (mediaChannelInfo != null)
                {
                    GngMediaTask mediaTask;
                    bool IsExtensionNode;
                    _registry.GetLiveStreamSettings(mediaChannelInfo.MediaChannel, timeRangeGuids[0], out mediaTask, out IsExtensionNode);
                    mediaTask.DefaultTask.FrameDistanceInMilliseconds = framerate;
                    _registry.SetLiveStreamSettings(mediaChannelInfo.MediaChannel, timeRangeGuids[0], mediaTask, IsExtensionNode);
                    success = true;
                }
                else
                    success = false;

            }

            return success;
        }

        /// <summary>
        /// Enables or disables the live-stream media task of one channel in the first time range.
        /// The lookup and failure rules are the same as in SetupSetLiveStreamFrameRateOfChannel.
        /// </summary>
        public bool SetupActivateLiveStreamOfChannel(long globalNumber, bool activate)
        {
            bool success = false;

            if (globalNumber > 0)
            {
                // load the setup if not done yet
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);
                MediaChannelInfoStruct mediaChannelInfo = null;
                try
                {
                    mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumber);
                }
                catch (Exception)
                {
                    return false;
                }

                if (mediaChannelInfo != null)
                {
                    GngMediaTask mediaTask;
                    bool IsExtensionNode;
                    _registry.GetLiveStreamSettings(mediaChannelInfo.MediaChannel, timeRangeGuids[0], out mediaTask, out IsExtensionNode);
                    if (activate)
                    {
                        mediaTask.MediaTaskMode = GngMediaTaskMode.Enabled;
                    }
                    else
                    {
                        mediaTask.MediaTaskMode = GngMediaTaskMode.Disabled;
                    }
                    _registry.SetLiveStreamSettings(mediaChannelInfo.MediaChannel, timeRangeGuids[0], mediaTask, IsExtensionNode);
                    success = true;
                }
                else
                    success = false;

            }

            return success;
        }

        /// <summary>
        /// Returns frames per second, computed as 1000 divided by the stored frame distance in ms.
        /// Example: 40 ms gives 25.0. Returns 0 for a global number of 0 or less, or for an unknown
        /// channel.
        /// </summary>
        public double SetupGetLiveStreamFrameRate(long globalNumber)
        {
            double rate = 0;

            if (globalNumber > 0)
            {
                // load the setup if not done yet
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);
                // Returns 0 if no channel has this global number.
                MediaChannelInfoStruct mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumber);
                if (mediaChannelInfo == null)
                    return rate;
                Guid mediaChannel = mediaChannelInfo.MediaChannel;
                GngMediaTask mediaTask;
                bool IsExtensionNode;
                _registry.GetLiveStreamSettings(mediaChannel, timeRangeGuids[0], out mediaTask, out IsExtensionNode);
                long framerate = mediaTask.DefaultTask.FrameDistanceInMilliseconds;
                // The dividend is a double, so the division is floating point. A stored distance
                // of 0 gives positive infinity rather than an exception.
                rate = 1000.0 / framerate;
            }

            return rate;
        }

        /// <summary>
        /// Works like the live-stream version for permanent recording. The uint read with the
        /// settings is written back unchanged, together with the new frame distance.
        /// </summary>
        public int SetupSetPermanentRecordingFrameRateOfAllChannels(int framerate)
        {
            int count = 0;
            if (framerate > 0)
            {
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                List<Guid> mediaChannelsGuids = new List<Guid>();
                _registry.GetMediaChannels(out mediaChannelsGuids);

                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);

                foreach (var mediaChannelsGuid in mediaChannelsGuids)
                {
                    GngMediaTask mediaTask;
                    uint rate;
                    _registry.GetPermanentRecordingSettings(mediaChannelsGuid, timeRangeGuids[0], out mediaTask, out rate);
                    mediaTask.DefaultTask.FrameDistanceInMilliseconds = framerate;
                    _registry.SetPermanentRecordingSettings(mediaChannelsGuid, timeRangeGuids[0], mediaTask, false, rate);
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Reads the permanent-recording task through the overload that takes no time range, then
        /// writes it to the first time range. If the channel lookup throws, mediaChannelInfo stays
        /// null and the method returns false.
        /// </summary>
        public bool SetupSetPermanentRecordingFrameRateOfChannel(long globalNumber, int framerate)
        {
            bool success = false;

            if (globalNumber > 0)
            {
                // load the setup if not done yet
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);
                MediaChannelInfoStruct mediaChannelInfo = null;
                try
                {
                    mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumber);
                }
                catch (Exception)
                {
                    success = false;
                }

                if (mediaChannelInfo != null)
                {
                    GngMediaTask mediaTask;
                    uint rate;
                    _registry.GetPermanentRecordingSettings(mediaChannelInfo.MediaChannel, out mediaTask, out rate);
                    mediaTask.DefaultTask.FrameDistanceInMilliseconds = framerate;
                    _registry.SetPermanentRecordingSettings(mediaChannelInfo.MediaChannel, timeRangeGuids[0], mediaTask, false, rate);
                    success = true;
                }
                else
                    success = false;
            }

            return success;
        }

        /// <summary>
        /// Enables or disables permanent recording for one channel, using the same
        /// read-without-time-range and write-to-first-time-range steps as the frame-rate setter.
        /// </summary>
        public bool SetupActivatePermanentRecordingOfChannel(long globalNumber, bool activate)
        {
            bool success = false;

            if (globalNumber > 0)
            {
                // load the setup if not done yet
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);
                MediaChannelInfoStruct mediaChannelInfo = null;
                try
                {
                    mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumber);
                }
                catch (Exception)
                {
                    return false;
                }

                if (mediaChannelInfo != null)
                {
                    GngMediaTask mediaTask;
                    uint rate;
                    _registry.GetPermanentRecordingSettings(mediaChannelInfo.MediaChannel, out mediaTask, out rate);
                    if (activate)
                    {
                        mediaTask.MediaTaskMode = GngMediaTaskMode.Enabled;
                    }
                    else
                    {
                        mediaTask.MediaTaskMode = GngMediaTaskMode.Disabled;
                    }
                    _registry.SetPermanentRecordingSettings(mediaChannelInfo.MediaChannel, timeRangeGuids[0], mediaTask, false, rate);
                    success = true;
                }
                else
                    success = false;
            }

            return success;
        }

        /// <summary>
        /// Returns 1000 divided by the permanent-recording frame distance. If the lookup throws,
        /// the exception is swallowed and the result stays 0, the same as for an unknown channel.
        /// </summary>
        public double SetupGetPermanentRecordingFrameRate(long globalNumber)
        {
            double rate = 0;
            if (globalNumber > 0)
            {
                // load the setup if not done yet
                if (_registry == null && !ReadSetupFromServer())
                    throw new Exception(Properties.Resources.Error_NotConnected);

                GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
                List<Guid> timeRangeGuids = new List<Guid>();
                _registry.GetTimeRanges(out timeRangeGuids);
                MediaChannelInfoStruct mediaChannelInfo = null;
                try
                {
                    mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumber);
                }
                catch (Exception)
                {

                }

                if (mediaChannelInfo != null)
                {
                    GngMediaTask mediaTask;
                    uint divisorMicroJpegQuantizingTable;

                    _registry.GetPermanentRecordingSettings(mediaChannelInfo.MediaChannel, out mediaTask, out divisorMicroJpegQuantizingTable);
                    long framerate = mediaTask.DefaultTask.FrameDistanceInMilliseconds;
                    rate = 1000.0 / framerate;
                }
            }

            return rate;
        }

        /// <summary>
        /// Writes the same GlobalCamNumber into the params node of every hardware module whose
        /// subtype is exactly "Live Stream Reader", and returns how many such modules were found.
        /// </summary>
        public int SetupSetAllLiveStreamReaderGlobalNumber(int globalNumber)
        {
            int count = 0;

            // load the setup if not done yet
            if (_registry == null && !ReadSetupFromServer())
                throw new Exception(Properties.Resources.Error_NotConnected);

            List<Guid> hwNodeList = new List<Guid>();
            _registry.GetHardwareModules(out hwNodeList);
            if (hwNodeList.Count > 0)
            {
                foreach (var hwNode in hwNodeList)
                {
                    var hw = _registry.FindNode(hwNode);
                    string type = string.Empty;

                    // A module without a subtype, or whose subtype cannot be read as a string,
                    // keeps an empty type and is skipped.
                    if (hw.ValueExists("subtype"))
                    {
                        try
                        {
                            type = hw.ReadString("subtype");
                        }
                        catch
                        {
                            type = string.Empty;
                        }
                    }
                    if (type != string.Empty && type == "Live Stream Reader")   // only LSR
                    {
                        var paramsNode = hw.FindSubNode("params");
                        if (paramsNode != null)
                        {
                            paramsNode.WriteInt32("GlobalCamNumber", globalNumber);
                        }
                        // Counted even when the params node is missing and nothing was written.
                        count++;
                    }
                }                
            }

            return count;
        }

        /// <summary>
        /// Follows one media channel to its hardware interface and, if that interface is a Live
        /// Stream Reader, writes the new GlobalCamNumber. Returns true only if the channel exists,
        /// the interface has that subtype, and a GlobalCamNumber value already exists to overwrite.
        /// </summary>
        public bool SetupSetLiveStreamReaderGlobalNumber(long globalNumberChannel, int globalNumberLsr)
        {
            bool success = false;
            // load the setup if not done yet
            if (_registry == null && !ReadSetupFromServer())
                throw new Exception(Properties.Resources.Error_NotConnected);

            GSetConfigurationObject dlgt = new GSetConfigurationObject(_registry);
            MediaChannelInfoStruct mediaChannelInfo = dlgt.MediaChannels.FirstOrDefault(x => x.GlobalNumber == globalNumberChannel);
            if (mediaChannelInfo != null)
            {
                GngRegNode hw = null;
                GngRegNode mediaChannel = _registry.FindNode(mediaChannelInfo.MediaChannel);
                string type = string.Empty;
                if (mediaChannel.ValueExists("HardwareChannel"))
                {
                    // Any exception while resolving the hardware assignment leaves the type empty,
                    // so the method returns false instead of throwing.
                    try
                    {
                        Guid hwInterface = Guid.Empty;
                        Guid hwChannel = Guid.Empty;
                        _registry.GetMediaChannelHardwareAssignment(mediaChannelInfo.MediaChannel, out hwInterface, out hwChannel);
                        hw = _registry.FindNode(hwInterface);
                        if (hw.ValueExists("subtype"))
                            type = hw.ReadString("subtype");
                    }
                    catch
                    {
                        type = string.Empty;
                    }
                }
                if (type != string.Empty && type == "Live Stream Reader")   // only LSR
                {
                    var paramsNode = hw.FindSubNode("params");
                    if (paramsNode != null)
                    {
                        if (paramsNode.ValueExists("GlobalCamNumber"))
                        {
                            paramsNode.WriteInt32("GlobalCamNumber", globalNumberLsr);
                            success = true;
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Adds an enabled failover processing entry for each channel in the global-number range
        /// that has none yet on the first failover host. It creates a "localhost" host when none
        /// exists. Returns the number of entries added, and writes the tree from the root only if
        /// something was added.
        /// </summary>
        public int SetupAddAndActivateGTectFailoverChannels(long startChannel, long count)
        {
            int eventCount = 0;
            bool write = false;

            // load the setup if not done yet
            if (_registry == null && !ReadSetupFromServer())
                throw new Exception(Properties.Resources.Error_NotConnected);

            // Called before MediaChannels is searched by global number in the loop below.
            FillMediaChannelsList(ref _registry);

            List<Guid> gTectFailoverGuids;
            _registry.GetGTectFailoverHosts(out gTectFailoverGuids);
            if (gTectFailoverGuids.Count == 0)
            {
                // add failover host localhost as default
                Guid FailoverHost;
                _registry.AddGTectFailoverHostIfNotExists("localhost", out FailoverHost);
                gTectFailoverGuids.Add(FailoverHost);
            }
            // Convert.ToInt32 throws OverflowException when startChannel exceeds int.MaxValue.
            for (int i = Convert.ToInt32(startChannel); i < startChannel + count; i++)
            {
                var cameraID = MediaChannels.FirstOrDefault(x => x.GlobalNumber == i);
                bool exists = false;

                List<Guid> gTectGuids;
                // Only the first failover host is examined and extended, even when several exist.
                _registry.GetGTectFailoverMediaChannelsOnHost(gTectFailoverGuids[0], out gTectGuids);
                foreach (var guid in gTectGuids)
                {
                    Guid existingCameraID;
                    _registry.GetGTectFailoverMediaChannel(guid, out existingCameraID);

                    // When no channel has this global number, cameraID is null and the comparison
                    // against a Guid is false, so nothing is marked as existing.
                    if (existingCameraID == cameraID?.ID)
                    {
                        exists = true;
                    }
                }
                if (!exists && cameraID != null)
                {
                    // not yet configured, so add and activate gtect processing
                    Guid processingChannel;
                    _registry.AddGTectFailoverMediaChannelsOnHost(gTectFailoverGuids[0], cameraID.ID, true, out processingChannel);

                    write = true;

                    eventCount++;
                }
            }

            if (write)
            {
                GngRegistryWriteRequest[] setSystemParamRequest = { new GngRegistryWriteRequest("/", 0) };
                _registry.WriteNodes(setSystemParamRequest, false);
            }
            return eventCount;
        }

        /// <summary>
        /// Sets the enabled state and the named algorithm of failover entries that already exist
        /// for channels in the range. It adds nothing. It needs at least one failover host, because
        /// it indexes gTectFailoverGuids[0]. The returned count includes only entries whose
        /// algorithm update returned Ok.
        /// </summary>
        public int SetupActivateGTectChannels(long startChannel, long count, bool activate, VCAAlgorithm vCAAlgorithm)
        {
            int eventCount = 0;

            // load the setup if not done yet
            if (_registry == null && !ReadSetupFromServer())
                throw new Exception(Properties.Resources.Error_NotConnected);

            FillMediaChannelsList(ref _registry);

            List<Guid> gTectFailoverGuids;
            _registry.GetGTectFailoverHosts(out gTectFailoverGuids);

            for (int i = Convert.ToInt32(startChannel); i < startChannel + count; i++)
            {
                var cameraID = MediaChannels.FirstOrDefault(x => x.GlobalNumber == i);
                List<Guid> gTectGuids;
                _registry.GetGTectFailoverMediaChannelsOnHost(gTectFailoverGuids[0], out gTectGuids);
                foreach (var guid in gTectGuids)
                {
                    Guid existingCameraID;
                    _registry.GetGTectFailoverMediaChannel(guid, out existingCameraID);

                    if (existingCameraID == cameraID?.ID)
                    {
                        _registry.SetGTectFailoverMediaChannelEnabled(guid, activate);
                        // ToString gives the enum member's name, so the algorithm is identified by
                        // the same text as its VCAAlgorithm member.
                        if (_registry.SetGTectFailoverVCAAlgorithmsEnable(guid, vCAAlgorithm.ToString(), activate) == GngRegistryMacroResult.Ok)
                            eventCount++;
                    }
                }
            }

            return eventCount;
        }
        #region private methods
        /// <summary>
        /// Returns true only if every filter matches. An empty clientHost, an id of 0 or less, or
        /// an empty customString each match anything. The host test is a case-insensitive substring
        /// test: "ws1" matches "WS12.local". The custom string must be equal, ignoring case. A null
        /// action never matches.
        /// </summary>
        private bool CheckCustomActionParameters(CustomAction action, string clientHost, int id, string customString)
        {
            bool success = false;
            bool hostMatched = false;
            bool idMatched = false;
            bool customStringMatched = false;

            if (action != null)
            {
                if (!string.IsNullOrEmpty(clientHost))
                {
                    var message = action.Parameters["ClientHost"].AsString();
                    if ((message != null) && (message.ToLower().Contains(clientHost.ToLower())))
                        hostMatched = true;
                }
                else
                    hostMatched = true;

                if (id > 0)
                {
                    if (id == action.Int)
                        idMatched = true;
                }
                else
                    idMatched = true;

                if (!string.IsNullOrEmpty(customString))
                {
                    if (customString.ToLower() == action.String.ToLower())
                        customStringMatched = true;
                }
                else
                    customStringMatched = true;
            }

            if (hostMatched && idMatched && customStringMatched)
                success = true;

            return success;
        }

        /// <summary>
        /// Same matching scheme as CheckCustomActionParameters, except that "*" also counts as no
        /// filter for the host and the user. The user name is a case-insensitive substring of
        /// User1. A clientType of 0 or less matches any login.
        /// </summary>
        private bool CheckUserLoginParameters(UserLogin action, string clientHost, string userName, int clientType)
        {
            bool clientHostMatched = false;
            bool userNameMatched = false;
            bool clientTypeMatched = false;

            if (action != null)
            {
                if (!string.IsNullOrEmpty(clientHost) && clientHost != "*")
                {
                    var message = action.Parameters["ClientHost"].AsString();
                    if ((message != null) && (message.ToLower().Contains(clientHost.ToLower())))
                        clientHostMatched = true;
                }
                else
                    clientHostMatched = true;

                if (!string.IsNullOrEmpty(userName) && userName != "*")
                {
                    if (action.User1.ToLower().Contains(userName.ToLower()))
                        userNameMatched = true;
                }
                else
                    userNameMatched = true;

                if (clientType > 0)
                {
                    if (action.ClientType == clientType)
                        clientTypeMatched = true;

                    // When using reboot PC option in GSC-Client, SubClientType isn't correct. 
                    // Main-ClientType seems to be always correct
                    if (action.ClientType == (int)ALVEZO.Gng.Actions.System.ClientType.Viewer)
                        clientTypeMatched = true;
                }
                else
                    clientTypeMatched = true;

            }

            if (clientHostMatched && userNameMatched && clientTypeMatched)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Reuses a single timer and restarts it with the new interval. The timer is not stopped
        /// when a wait succeeds, so it may still set _Timeout afterwards. Resetting _Timeout here
        /// keeps that stale signal from ending the next wait immediately.
        /// </summary>
        private void SetAbortTimer(int timeMs)
        {
            if (_AbortTimer == null)
            {
                _AbortTimer = new System.Timers.Timer(timeMs);
                _AbortTimer.Elapsed += OnTimedEvent;
                _AbortTimer.AutoReset = true;
            }
            else
            {
                _AbortTimer.Interval = timeMs;
            }

            _AbortTimer.Stop();
            _Timeout.Reset();
            _AbortTimer.Start();
        }

        /// <summary>
        /// Sets the timeout signal, so the running wait loop returns as if its timer had elapsed.
        /// The timer exists only after the first call to a wait method.
        /// </summary>
        public void AbortWaitingForAction()
        {
            _AbortTimer.Stop();
            _Timeout.Set();
        }

        #endregion

    }

}
