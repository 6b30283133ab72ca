/*
 * Manages one server connection for test runs and hands out lazily built action, setup,
 * verification and statistic helpers, each given this instance. ConnectToServer and
 * ReconnectToServer run a retry loop timed by two System.Timers.Timer objects: a short retry timer
 * and a long overall deadline, each signalling its own AutoResetEvent when it fires. The loop
 * sends a connect request and then blocks in WaitHandle.WaitAny on both events. The retry event
 * sends it back to check Status again, while the deadline event disposes the connection and
 * throws. Progress goes to the Ranorex report only while ActivateRanorexOutput is true.
 */
using System;
using FensaVio.PLCAutomation;

namespace FensaVio
{
    public class GCoreServerHelper
    {
        /// <summary>
        /// The single connection. Null means not yet connected or torn down after a failure, and
        /// that is the condition ConnectToServer and ReconnectToServer test before building a new
        /// one.
        /// </summary>
        private FensaVioConnectionClass _GngConnectionBase;
        /// <summary>
        /// Retry timer: each time it elapses it wakes the connect loop so the connection status is
        /// checked again.
        /// </summary>
        private System.Timers.Timer _connectServerTimer;
        /// <summary>
        /// Overall deadline for one connect attempt: when it elapses the connect loop gives up and
        /// throws.
        /// </summary>
        private System.Timers.Timer _connectServerTimeout;
        /// <summary>
        /// Signalled by the retry timer and held in slot 0 of _AutoResetEventQueue. Being
        /// auto-reset, each signal releases one WaitAny and is then cleared.
        /// </summary>
        private System.Threading.AutoResetEvent _WaitForConnection = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Signalled by the overall deadline and held in slot 1 of _AutoResetEventQueue, so a
        /// WaitAny result of 1 means the deadline passed.
        /// </summary>
        private System.Threading.AutoResetEvent _ServerConnectTimeout = new System.Threading.AutoResetEvent(false);
        private bool _ActivateRanorexOutput = true;
        /// <summary>
        /// Order matters: WaitAny returns the index of the signalled handle, and the connect loops
        /// treat 1 as the deadline and anything else as a retry. If both are signalled, the lowest
        /// index, the retry, is returned first.
        /// </summary>
        private System.Threading.AutoResetEvent[] _AutoResetEventQueue;

        //PLC helper
        private GCoreActionsHelper actionsHelper = null;
        private GCoreSetupHelper setupHelper = null;
        private GCoreVerificationHelper verifikationHelper = null;
        private GCoreStatisticHelper statisticHelper = null;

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
        /// Returns the current connection or null. The name argument is not read, so every caller
        /// gets the same connection.
        /// </summary>
        public FensaVioConnectionClass GetConnection(string name = "")
        {
            if (_GngConnectionBase == null)
            {
                return null;
            }
            return this._GngConnectionBase;
        }

        /// <summary>
        /// Built on first access with this instance and reused afterwards, so the helper works
        /// through this object's connection. The three helper properties below follow the same
        /// pattern.
        /// </summary>
        public GCoreActionsHelper GCoreActionsHelper
        {
            get
            {
                if(actionsHelper == null)
                {
                    this.actionsHelper = new GCoreActionsHelper(this);
                }
                return this.actionsHelper;
            }
        }

        public GCoreSetupHelper GCoreSetupHelper
        {
            get
            {
                if (setupHelper == null)
                {
                    this.setupHelper = new GCoreSetupHelper(this);
                }
                return this.setupHelper;
            }
        }

        public GCoreVerificationHelper GCoreVerificationHelper
        {
            get
            {
                if (verifikationHelper == null)
                {
                    this.verifikationHelper = new GCoreVerificationHelper(this);
                }
                return this.verifikationHelper;
            }
        }

        public GCoreStatisticHelper GCoreStatisticHelper
        {
            get
            {
                if (statisticHelper == null)
                {
                    this.statisticHelper = new GCoreStatisticHelper(this);
                }
                return this.statisticHelper;
            }
        }


        /// <summary>
        /// Only fills the wait array. The timers are created later by SetServerConnectTimer and
        /// SetServerConnectTimeout on the first connect.
        /// </summary>
        public GCoreServerHelper()
        {
            this._AutoResetEventQueue = new System.Threading.AutoResetEvent[] {
                this._WaitForConnection, this._ServerConnectTimeout };
        }

        /// <summary>
        /// Runs on a thread-pool thread when the retry interval elapses. Stopping first means each
        /// Start produces one signal even though AutoReset is true.
        /// </summary>
        private void OnServerConnectTimer(Object source, System.Timers.ElapsedEventArgs e)
        {
            this._connectServerTimer.Stop();
            this._WaitForConnection.Set();
        }

        /// <summary>
        /// Same pattern for the deadline: stop the timer, then release the waiting connect loop
        /// through the timeout event.
        /// </summary>
        private void OnServerConnectTimeout(Object source, System.Timers.ElapsedEventArgs e)
        {
            this._connectServerTimeout.Stop();
            this._ServerConnectTimeout.Set();
        }

        /// <summary>
        /// connecting to server
        /// </summary>
        /// <param name="server"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void ConnectToServer(string server, string username, string password)
        {
            Guid uid = default(Guid);
            // Both timers are armed before the null check, with 10000 ms between retries and
            // 120000 ms overall. That gives about twelve retry waits before the deadline ends the
            // attempt.
            this.SetServerConnectTimer(10000);
            this.SetServerConnectTimeout(120000);

            if (this._GngConnectionBase == null)
            {
                // The server string serves as both name and address. The raw password is passed
                // through EncodePassword before the connection object receives it.
                this._GngConnectionBase = new FensaVioConnectionClass(uid, server, server, username, ALVEZO.Gng.Wrapper.DBI.DBIHelperFunctions.EncodePassword(password), "");
                this._GngConnectionBase.ConnectToServer("");
                // Loops until Status reports cstConnect. Each pass issues another connect request
                // and then waits for either timer.
                while (this._GngConnectionBase.Status != Common.ConnectionStatus.cstConnect)
                {
                    if (this._ActivateRanorexOutput)
                        Ranorex.Report.Info(String.Format("Connecting to: {0}", this._GngConnectionBase.Name));
                    this._connectServerTimer.Start();
                    this._GngConnectionBase.ConnectToServer("");
                    // Blocks the calling thread. Result 0 means the retry interval passed and the
                    // loop re-checks Status; result 1 means the 120000 ms deadline passed.
                    if (System.Threading.WaitHandle.WaitAny(this._AutoResetEventQueue) == 1)
                    {
                        this._connectServerTimer.Stop();
                        if (this._ActivateRanorexOutput)
                            Ranorex.Report.Failure(String.Format("Could not connect to: {0}", this._GngConnectionBase.Name));
                        // On timeout the connection is disposed and cleared before throwing, so a
                        // later ConnectToServer call starts with a fresh connection object.
                        this._GngConnectionBase.Dispose();
                        this._GngConnectionBase = null;
                        throw new Exception(("GCoreServerHelper: " + Properties.Resources.Error_NotConnected));
                    }
                }
                // Once Status is cstConnect the deadline timer is stopped, so it does not fire
                // after a successful connect.
                this._connectServerTimeout.Stop();
                if (this._ActivateRanorexOutput)
                    Ranorex.Report.Info(String.Format("Connected to: {0}", this._GngConnectionBase.Name));
            }
        }

        /// <summary>
        /// disconnecting from server
        /// </summary>
        /// <param name="server"></param>
        public void DisconnectFromServer(string server)
        {
            // Does nothing when there is no connection. The server argument is not read.
            if (this._GngConnectionBase != null)
            {
                try
                {
                    // The flag passed to the connection's own DisconnectFromServer depends on
                    // whether Status is currently cstConnect.
                    if (this._GngConnectionBase.Status == Common.ConnectionStatus.cstConnect)
                        this._GngConnectionBase.DisconnectFromServer(false);
                    else
                        this._GngConnectionBase.DisconnectFromServer(true);

                    // Name is read here, before Dispose, because the field is cleared right after.
                    if (this._ActivateRanorexOutput)
                        Ranorex.Report.Info(String.Format("Disconnected from {0}", this._GngConnectionBase.Name));
                    this._GngConnectionBase.Dispose();
                    this._GngConnectionBase = null;
                }
                catch (Exception e)
                {
                    // Any failure is reported and rethrown as a plain Exception that keeps only
                    // the message, with a class prefix. If the failure came before the field was
                    // cleared, the field keeps its old connection.
                    if (this._ActivateRanorexOutput)
                        Ranorex.Report.Failure(e.Message);
                    throw new Exception("GCoreServerHelper: " + e.Message);
                }
            }
        }

        /// <summary>
        /// reconnecting to server
        /// </summary>
        public void ReconnectToServer()
        {
            // Identity and credentials are copied first, because DisconnectFromServer disposes the
            // connection and sets the field to null. This needs an existing connection to read
            // from.
            Guid uid = this._GngConnectionBase.ID;
            string name = this._GngConnectionBase.Name;
            string address = this._GngConnectionBase.Address;
            string user = this._GngConnectionBase.User;
            string pw = this._GngConnectionBase.Password;
            this.DisconnectFromServer(name);
            this.SetServerConnectTimer(10000);
            this.SetServerConnectTimeout(120000);

            if (this._GngConnectionBase == null)
            {
                // Rebuilds the connection with the stored ID, separate name and address, and the
                // password exactly as stored, without a second EncodePassword. Unlike
                // ConnectToServer, no request is sent before the loop, so the first one is issued
                // inside it.
                this._GngConnectionBase = new FensaVioConnectionClass(uid, name, address, user, pw, "");
                while (this._GngConnectionBase.Status != Common.ConnectionStatus.cstConnect)
                {
                    if (this._ActivateRanorexOutput)
                        Ranorex.Report.Info(String.Format("Reconnecting to: {0}", this._GngConnectionBase.Name));
                    this._connectServerTimer.Start();
                    this._GngConnectionBase.ConnectToServer("");
                    // Same wait as in ConnectToServer: 0 leads to another retry, and 1 aborts with
                    // disposal and an exception.
                    if (System.Threading.WaitHandle.WaitAny(this._AutoResetEventQueue) == 1)
                    {
                        this._connectServerTimer.Stop();
                        if (this._ActivateRanorexOutput)
                            Ranorex.Report.Failure(String.Format("Could not connect to: {0}", this._GngConnectionBase.Name));
                        this._GngConnectionBase.Dispose();
                        this._GngConnectionBase = null;
                        throw new Exception(("GCoreServerHelper: " + Properties.Resources.Error_NotConnected));
                    }
                }
                this._connectServerTimeout.Stop();
                if (this._ActivateRanorexOutput)
                    Ranorex.Report.Info(String.Format("Connected to: {0}", this._GngConnectionBase.Name));
            }
        }

        /// <summary>
        /// Creates the timer once and on later calls only changes Interval. The handler is attached
        /// only at creation, so repeated calls add no duplicate handlers.
        /// </summary>
        private void SetServerConnectTimer(int duration)
        {
            if (this._connectServerTimer == null)
            {
                this._connectServerTimer = new System.Timers.Timer(duration);
                this._connectServerTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnServerConnectTimer);
                this._connectServerTimer.AutoReset = true;
            }
            else
            {
                this._connectServerTimer.Interval = duration;
            }
            // Stop, clear any leftover signal, then start. A signal left from an earlier attempt
            // would otherwise make the next WaitAny return at once.
            this._connectServerTimer.Stop();
            this._WaitForConnection.Reset();
            this._connectServerTimer.Start();
        }

        /// <summary>
        /// Same create-or-reuse sequence for the deadline. It clears _ServerConnectTimeout so an
        /// old timeout cannot abort a new attempt.
        /// </summary>
        private void SetServerConnectTimeout(int duration)
        {
            if (this._connectServerTimeout == null)
            {
                this._connectServerTimeout = new System.Timers.Timer(duration);
                this._connectServerTimeout.Elapsed += new System.Timers.ElapsedEventHandler(this.OnServerConnectTimeout);
                this._connectServerTimeout.AutoReset = true;
            }
            else
            {
                this._connectServerTimeout.Interval = duration;
            }
            this._connectServerTimeout.Stop();
            this._ServerConnectTimeout.Reset();
            this._connectServerTimeout.Start();
        }
    }
}
