#region NameSpaces

using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;

using Common;
using ALVEZO.Gng.Actions;
using ALVEZO.Gng.Actions.System;
using ALVEZO.Gng.PLC;
using ALVEZO.Gng.Wrapper.DBI;

#endregion
namespace   Gng
{
    /// <summary>
    /// Raised on the thread that changed the status, which may be the async connect worker or the
    /// PLC callback thread.
    /// </summary>
    public delegate void ConnectionStatusChanged(GngConnectionBase Connection,ConnectionStatus Status);

    public class GngConnectionBase : IDisposable
    {
        //connection settings
        protected Guid bcon_GUID;                   //unique GUID to identify
        protected string bcon_ServerName;
        protected string bcon_ServerAddress;        //IP address of the server
        protected string bcon_UserName;     //predefined user name on the server
        protected string bcon_PassWord;             //predefined password for the user on the server
        protected string bcon_Comment;
        protected ConnectionStatus bcon_Status;     //identifies if connection was established or failed

        //GNG objects
        protected string bcon_ClientType;
        /// <summary>
        /// Created lazily on the first connect and set back to null on disconnect, so it is null
        /// whenever no session exists.
        /// </summary>
        protected GngServer bcon_GscServer;
        protected GngPLCWrapper bcon_GscPLC;
        protected ALVEZO.Gng.PLC.Dispatcher bcon_ActionDispatcher; //dispatch action to their specialized handlers.

        //connecting management
        protected bool bcon_CancelConnect;          //stop connecting
        protected bool bcon_IsConnecting;           //indicates if a connect process is in progress

        //fetching of lists
        protected bool bcon_QueryEventsAndChannels;             //get lists and catch updates after connecting
        protected List<MediaChannelDescriptor> bcon_MediaChannelList;                  //list of media channels in this server like read in
        protected List<ConfiguredEventDescriptor> bcon_ConfiguredEventList;                  //list of events in this server like read in

        //events
        public ConnectionStatusChanged OnConnectionStatusChanged;   //connection status has changed

        //asynchronous calls
        private delegate bool ConnectAsync(  string Password);
        /// <summary>
        /// Non-null while an async connect runs; the completion callback clears it, and this
        /// together with bcon_IsConnecting blocks a second start.
        /// </summary>
        private ConnectAsync ConnectAsyncFunction=null;

        public bool IsConnecting { get { return bcon_IsConnecting; } }

        /// <summary>Property:: access to the list of collected mediachannels</summary>
        public List<MediaChannelDescriptor> MediaChannels     { get { return bcon_MediaChannelList; } }
        /// <summary>Property:: access to the list of found configured events</summary>
        public List<ConfiguredEventDescriptor> ConfiguredEvents    { get { return bcon_ConfiguredEventList; } }

        public GngConnectionBase(Guid initGUID, string initName, string initAddress
            , string initUser,  string initPassWrd, string initComment)
        {
            //init
            this.bcon_GUID = initGUID;
            this.bcon_ServerName = initName;
            this.bcon_ServerAddress = initAddress;
            this.bcon_UserName = initUser;
            this.bcon_PassWord = initPassWrd;
            this.bcon_Comment = initComment;

            // Server and PLC objects are created only by ConnectToServer, never here.
            this.bcon_GscServer = null;
            this.bcon_GscPLC = null;
            this.bcon_CancelConnect = false;
            this.bcon_Status = ConnectionStatus.cstUnknown;
            this.bcon_IsConnecting = false;
            this.bcon_MediaChannelList = new List<MediaChannelDescriptor>();
            this.bcon_ConfiguredEventList = new List<ConfiguredEventDescriptor>();
            this.bcon_ActionDispatcher = null;
        }

        /// <summary>Changes the name, address, login data and comment of the connection.</summary>
        /// <returns>true if address or login data changed</returns>
        public bool Init(string initName, string initAddress, string initUser, string initPassWrd, string initComment)
        {
            this.bcon_ServerName = initName;
            this.bcon_Comment = initComment;

            // Name and comment never count as a change; only address or login data do, because
            // only they require a reconnect.
            if ((this.bcon_ServerAddress != initAddress)
                || (this.bcon_UserName != initUser)
                || (this.bcon_PassWord != initPassWrd))
            {
                this.bcon_ServerAddress = initAddress;
                this.bcon_UserName = initUser;
                this.bcon_PassWord = initPassWrd;

                return true;
            }
            return false; //nothing changed n relevant data
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disconnects from the server and frees all refs.
        /// </summary>
        /// <param name="disposing"></param>
        /// <remarks>Sets Status=cstDisconnect; listeners are notified only if attached.</remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Passing false closes the callback and unsubscribes cleanly; the status is then set
            // to cstDisconnect and attached handlers are notified.
            DisconnectFromServer(false);
        }

        /// <summary>
        /// Asynchronous ConnectToServer
        /// </summary>
        /// <param name="Password"></param>
        /// <returns>true if the connection has been started, otherwise false</returns>
        public bool ConnectToServerAsync(string Password)
        {
            //test if we have a already running connect called
            if (!this.bcon_IsConnecting && this.ConnectAsyncFunction == null)
            {
                //not running, so create a delegate to the asnycconnect
                //and start it asynchronous
                this.ConnectAsyncFunction = new ConnectAsync(ConnectToServer);
                // Runs ConnectToServer on a thread-pool thread; the connection itself is passed as
                // state so the static callback can reach it.
                this.ConnectAsyncFunction.BeginInvoke(Password,
                    new AsyncCallback(AsyncConnectFinishedCallback), this);
                return true;
            }
            return false;
        }
        private static void AsyncConnectFinishedCallback(IAsyncResult result)
        {
            GngConnectionBase Connection = result.AsyncState as GngConnectionBase;
            if(Connection!=null)
            {
                // EndInvoke must be called to release the async call's resources, and clearing the
                // delegate allows the next async connect.
                try
                {
                    Connection.ConnectAsyncFunction.EndInvoke(result);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                    Connection.bcon_IsConnecting = false;
                }
                Connection.ConnectAsyncFunction = null;
            }
        }

        /// <summary>
        /// Establish a connection to a server.
        /// </summary>
        /// <returns>true if connection was accepted</returns>
        public bool ConnectToServer(string Password)
        {
            //test if we are already connected
            if (this.bcon_Status == ConnectionStatus.cstConnect) return false;
            this.bcon_IsConnecting = true;

            // An empty argument falls back to the stored password; a null argument throws here
            // because Length is read without a check.
            if (Password.Length == 0) Password = this.bcon_PassWord;
            if ((Password.Length == 0) || (this.bcon_ServerAddress.Length == 0) || (this.bcon_UserName.Length == 0))
            {
                this.bcon_IsConnecting = false;
                return false; //no connect if no login information
            }

            // The server object is reused across reconnect attempts until a disconnect disposes
            // it.
            if (this.bcon_GscServer == null)
                this.bcon_GscServer = new GngServer(this.bcon_ServerName);

            String strPassWrd = Password;
            using (GngServerConnectParams cp =
                new GngServerConnectParams(this.bcon_ServerAddress, this.bcon_UserName, strPassWrd))
            {
                cp.ClientType = this.bcon_ClientType;
                this.bcon_GscServer.SetConnectParams(cp);

                // The handler is added on every attempt and never removed, so repeated attempts on
                // one server object attach it again.
                this.bcon_GscServer.ConnectProgress += new GngServerConnectProgressEventHandler(Server_ConnectProgress);

                //try the connection
                this.bcon_CancelConnect = false;    //be quoted
                GngServerConnectResult gcsrRes = this.bcon_GscServer.Connect();
                if (GngServerConnectResult.GSCCONN_CONNECTED == gcsrRes)
                {
                    Trace.WriteLine( "Connected to server " + this.bcon_ServerAddress);
                    if (this.bcon_GscPLC == null)
                        CreatePLC();

                    // A single registry snapshot is shared by both list fills and disposed here
                    // because the fills only create it.
                    if (bcon_QueryEventsAndChannels)
                    {
                        GngRegistry gcRegistry = null;
                        //fetching of the optional lists
                        FillMediaChannelsList(ref gcRegistry);
                        FillConfiguredEventsList(ref gcRegistry);

                        if (gcRegistry != null)
                            gcRegistry.Dispose();
                    }

                    // The status becomes cstConnect only after the lists are filled, so listeners
                    // see complete lists.
                    this.bcon_Status = ConnectionStatus.cstConnect;
                    if (this.OnConnectionStatusChanged != null)
                        this.OnConnectionStatusChanged(this, this.bcon_Status);

                    //no more connect in progress
                    this.bcon_IsConnecting = false;
                    return true;
                }
                else
                {
                    Trace.WriteLine("connection failed to server " + this.bcon_ServerAddress);
                    Trace.WriteLine(gcsrRes.ToString());
                    // The status is set to cstConnectError only when a listener is attached;
                    // without one it keeps its previous value.
                    if (this.OnConnectionStatusChanged != null)
                    {
                        this.bcon_Status = ConnectionStatus.cstConnectError;
                        this.OnConnectionStatusChanged(this, this.bcon_Status);
                    }
                    //no more connect in progress
                    this.bcon_IsConnecting = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Disconnect from the server.
        /// </summary>
        public void DisconnectFromServer(bool ConnectionGotLost)
        {
            // The lists are cleared first so that no stale channels or events remain visible after
            // the server is gone.
            this.bcon_ConfiguredEventList.Clear();
            this.bcon_MediaChannelList.Clear();

            // The PLC must be torn down before the server it was created from is disconnected and
            // disposed.
            DestroyPLC(ConnectionGotLost);
            if (this.bcon_GscServer != null)
            {
                Trace.WriteLine("Disconnect from server " + this.bcon_ServerAddress);
                ((GngServerBase)this.bcon_GscServer).Disconnect(-1);
                ((GngServerBase)this.bcon_GscServer).Dispose();
                this.bcon_GscServer = null;
            }

            this.bcon_Status = ConnectionStatus.cstDisconnect;
            // A lost connection is reported as cstConnectError instead of cstDisconnect so
            // listeners can tell it apart from a requested disconnect.
            if (ConnectionGotLost) { this.bcon_Status = ConnectionStatus.cstConnectError; }
            if (this.OnConnectionStatusChanged != null)
            {
                this.OnConnectionStatusChanged(this, this.bcon_Status);
            }
        }

        /// <summary>
        /// Abstract method to subscribe the desired actions to receive.
        /// </summary>
        /// <remarks>Should call this.GscPLC.UnsubscribeAll() at the begining.</remarks>
        protected virtual void  SubscribeActions()
	    {
            // Overrides should call this base first so that earlier subscriptions are dropped
            // before new ones are added.
            if (this.bcon_GscPLC == null) { return; }
            this.bcon_GscPLC.UnsubscribeAll();
	    }

        /// <summary>
        /// Abstract method to subscribe the desired events to receive.
        /// </summary>
        /// <remarks>Standard call this.SubscribeEventsAll. Derived cn subscribe more or specified.</remarks>
        protected virtual void SubscribeEvents()
        {
            if (this.bcon_GscPLC == null) { return; }
            this.bcon_GscPLC.SubscribeEventsAll();
        }

        /// <summary>
        /// Abtract event handler for connect progress.
        /// </summary>
        /// <remarks>Standard break if signaled with bcon_CancelConnect (true=break, false=continue).</remarks>
        protected virtual void Server_ConnectProgress(System.Object sender, GngServerConnectProgressEventArgs e)
        {
            // Polled during Connect; setting bcon_CancelConnect from another thread aborts the
            // attempt in progress.
            e.DoCancel = this.bcon_CancelConnect;
        }

        /// <summary>
        /// Runs on the PLC push-callback thread, not the caller's thread.
        /// </summary>
        private void GscPLC_PLCCallback(object sender, PLCCallbackEventArgs e)
        {
            if (e.PlcNotification.GetNotificationType() == GngPlcNotificationType.PLCNT_ACTION)
            {
                //this is an action
                GngAction anAction = GngAction.Create(e.PlcNotification.GetAction());
                if (anAction != null && bcon_ActionDispatcher != null)
                {
                    bcon_ActionDispatcher.Dispatch(anAction);
                }
            }
            else if(e.PlcNotification.GetNotificationType() == (GngPlcNotificationType)0x7FFFFFFF)
            {
                // 7fffffff = Connection error with callback channel. Reconnect seen to be necessary.
                this.DisconnectFromServer(true);
            }
            else if(e.PlcNotification.GetNotificationType() == GngPlcNotificationType.PLCNT_EVENTDATA)
            {
                this.OnNewEventData(e.PlcNotification.GetEventData());
            }
            // Every notification is disposed after handling, so handlers must not keep the
            // notification or its data beyond the call.
            e.PlcNotification.Dispose();
        }

        private void CreatePLC()
        {
            // Any earlier PLC is released before a new one is created, so at most one callback
            // channel exists.
            DestroyPLC();
            if (this.bcon_GscServer == null) { return; }
            this.bcon_GscPLC = this.bcon_GscServer.CreatePLC();
            if (this.bcon_GscPLC == null) { return; }
            // The handler is attached before the push callback opens so that no early notification
            // is missed.
            this.bcon_GscPLC.PLCCallback += new PLCCallbackEventHandler(GscPLC_PLCCallback);
            this.bcon_GscPLC.OpenPushCallback();

            // The dispatcher exists before subscribing, so actions that arrive right after
            // subscription are dispatched.
            this.bcon_ActionDispatcher = new ALVEZO.Gng.PLC.Dispatcher();

            //subscribe actions and events
            SubscribeActions();
            SubscribeEvents();
        }

        protected void DestroyPLC()
        {
            DestroyPLC(false);
        }

        /// <summary>
        /// Dispose all PLC and protocol related data.
        /// </summary>
        protected virtual void DestroyPLC(bool ConnectionGotLost)
        {
            if (this.bcon_GscPLC != null)
            {
                // On a lost connection, unsubscribing or closing would talk to a dead channel, so
                // only Dispose runs.
                if (!ConnectionGotLost)
                {
                    this.bcon_GscPLC.UnsubscribeAll();
                    this.bcon_GscPLC.CloseCallback();
                }
                this.bcon_GscPLC.Dispose();
                this.bcon_GscPLC = null;
            }
            
        }

        protected virtual void OnSetupChanged(System.Object sender, SystemSettingsChanged e)
        {
            Trace.WriteLine("Setup changed " + this.bcon_ServerAddress);
            //fetching of the optional lists
            if(e.hasSetupChanged && e.SetupChanged && this.bcon_QueryEventsAndChannels)
            {
                GngRegistry gcRegistry = null;
                //fetching of the optional lists
                FillMediaChannelsList(ref gcRegistry);
                FillConfiguredEventsList(ref gcRegistry);

                if (gcRegistry != null)
                    gcRegistry.Dispose();
            }
        }

        /// <summary>Abstract handler for a new event data notification</summary>
        protected virtual void OnNewEventData(GngPlcEventData EventData)
        {}
        /// <summary>Abstract on clienttype changed</summary>
        protected virtual void SetClientType(string NewType)
        {
            // A changed client type takes effect only on the next connect, so the current session
            // is dropped.
            if (this.bcon_ClientType != NewType)
            {
                this.bcon_ClientType = NewType;
                //disconnect if it changed
                this.DisconnectFromServer(false);
            }
        }


        #region accesors

        /// <summary>Get the date and time information of the connected server</summary>
        public ALVEZO.Gng.Wrapper.DBI.GngDateTimeInfo GetDateTimeInfo()
        {
            if (this.bcon_GscServer != null)
                return this.bcon_GscServer.GetDateTimeInfo();
            return null;
        }

        /// <summary>Property:: access to the unique identifyer for this server</summary>
        public Guid ID  { get { return bcon_GUID; } }
        /// <summary>Property:: read only for the connections server name, returned on the last connection</summary>
        public string Name  { get { return bcon_ServerName; } }
        /// <summary>Property:: read only for the address of the server, ip or name</summary>
        public string Address   { get { return bcon_ServerAddress; } }
        /// <summary>Property:: read only access to the user name, defined for the connection</summary>
        public string User  { get { return bcon_UserName; } }
        /// <summary>Property:: Read only access to the prdefined password stored for the connection</summary>
        public string Password  { get { return bcon_PassWord; } }
        public ConnectionStatus Status  { get { return this.bcon_Status; } }

        /// <summary>Property:: controls whether configured events and registered mediachannels are to be read (is enlarging)</summary>
        public bool QueryEventsAndChannels
        {
            set { this.bcon_QueryEventsAndChannels = value; }
            get { return this.bcon_QueryEventsAndChannels; }
        }

        public string ClientType
        {
            set { SetClientType(value); }
            get { return this.bcon_ClientType; }
        }
        #endregion

        #region fetching and updating of list of channels and stored settings

        protected void FillMediaChannelsList(ref GngRegistry gscRegistry)
        {
            if (this.bcon_GscServer == null) { return; }

            // Locked because setup-change handling and connect may refill the list from different
            // threads while readers hold the list.
            lock (this.bcon_MediaChannelList)
            {
                this.bcon_MediaChannelList.Clear();

                ArrayList mediaChannelGuids = new ArrayList();

                // When the caller passes null, a registry reading from the root is created and
                // handed back through ref, and the caller must dispose it.
                if (gscRegistry == null)
                {
                    gscRegistry = (GngRegistry)this.bcon_GscServer.CreateRegistry();

                    GngRegistryReadRequest[] arrRequests = new GngRegistryReadRequest[1];
                    arrRequests[0] = new GngRegistryReadRequest("/", 0);

                    gscRegistry.ReadNodes(arrRequests);
                }

                if (gscRegistry != null)
                {
                    Guid userAcctGuid;
                    // Block settings are per user account, so without the account nothing is
                    // listed and the list stays empty.
                    if (gscRegistry.GetUserAccount(this.bcon_UserName, out userAcctGuid) != GngRegistryMacroResult.MACRO_SUCCESS)
                        return; //no user account, so we cannot see media, abort here

                    GngRegistryMacroResult GEMSRegistryMacroResult = gscRegistry.GetMediaChannels(out mediaChannelGuids);

                    if (GEMSRegistryMacroResult == GngRegistryMacroResult.MACRO_SUCCESS)
                    {
                        foreach (Guid McGuid in mediaChannelGuids)
                        {
                            //read the settings for the media channel
                            long lGlobalNumber;
                            long lMediaChannelID;
                            bool boolMClientAccess;
                            string strName;
                            string strDescription;

                            if (gscRegistry.GetMediaChannelSettings(McGuid, out lGlobalNumber, out lMediaChannelID, out boolMClientAccess, out strName, out strDescription)
                                == GngRegistryMacroResult.MACRO_SUCCESS)
                            {
                                // Channels the user cannot access in the client are skipped
                                // entirely.
                                if (boolMClientAccess)
                                {
                                    bool bBlockAudio;
                                    bool bBlockDatabase;
                                    bool bBlockLive;
                                    bool bBlockTelecontrol;
                                    bool bBlockMotionPrivacy;
                                    bool bBlockClientPrivacyZones;
                                    string ClientPrivacyZonesConfigurationSettings = null;

                                    MediaChannelBlockSettings bs;
                                    if (gscRegistry.GetBlockedMediaChannelSettings(userAcctGuid, McGuid,
                                        out bBlockAudio, out bBlockDatabase, out bBlockLive, out bBlockTelecontrol, out bBlockMotionPrivacy, out bBlockClientPrivacyZones) == GngRegistryMacroResult.MACRO_SUCCESS)
                                    {

                                        if (bBlockMotionPrivacy || bBlockClientPrivacyZones)
                                        {
                                            ClientPrivacyZonesConfigurationSettings = GetMoPAndCPSettings(gscRegistry, McGuid);
                                        }
                                        bs = new MediaChannelBlockSettings(bBlockAudio, bBlockDatabase, bBlockLive, bBlockTelecontrol, bBlockMotionPrivacy, bBlockClientPrivacyZones);
                                    }
                                    else
                                    {
                                        bs = new MediaChannelBlockSettings();
                                    }

                                    var mcDes = new MediaChannelDescriptor(McGuid, lMediaChannelID, lGlobalNumber, strName, strDescription, bs,
                                        ClientPrivacyZonesConfigurationSettings, null, gscRegistry.IsTelecontrolCamera(McGuid));

                                    this.bcon_MediaChannelList.Add(mcDes);
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }

        protected GngRegNode GetMCClientPrivacyNode(GngRegistry registry, Guid MediaChannel)
        {
            GngRegNode node = registry.FindNode(MediaChannel);

            if (node != null)
            {
                // The true argument is passed to both GetSubNode calls, and a missing node at
                // either level yields null.
                GngRegNode IASSettings = node.GetSubNode("IASSettings", true);
                if (IASSettings != null)
                    return IASSettings.GetSubNode("PrivacyMasking", true);
            }
            return null;
        }

        protected string GetMoPAndCPSettings(GngRegistry registry, Guid mediaChannel)
        {
            // Any registry or XML error is swallowed, so the channel is still listed with null
            // privacy settings.
            try
            {
                GngRegNode node = GetMCClientPrivacyNode(registry, mediaChannel);
                if (node != null) { return node.AsGscXML(); }
            }
            catch (Exception) { }
            return null;
        }

        protected void FillConfiguredEventsList(ref GngRegistry registry)
        {
            if (this.bcon_GscServer == null) { return; }

            lock (this.bcon_ConfiguredEventList)
            {
                this.bcon_ConfiguredEventList.Clear();

                if (registry == null)
                {
                    registry = this.bcon_GscServer.CreateRegistry();
                    registry.ReadNodes(new GngRegistryReadRequest[] { new GngRegistryReadRequest("/", 0) });
                }

                if (registry != null)
                {
                    ArrayList eventGuids = new ArrayList();
                    //read all existing events
                    GngRegistryMacroResult GEMSRegistryMacroResult = registry.GetEvents(out eventGuids);
                    if (GEMSRegistryMacroResult == GngRegistryMacroResult.MACRO_SUCCESS)
                    {
                        foreach (Guid evGuid in eventGuids)
                        {
                            //read the settings for the event
                            GngEventSettings gesSettings;
                            string strFullName;
                            string strName;
                            string strDescription;
                            if (registry.GetEventSettings(evGuid, out gesSettings,
                                    out strFullName, out strName, out strDescription) == GngRegistryMacroResult.MACRO_SUCCESS)
                            {
                                // Inactive events are left out, so the list holds only events that
                                // can fire.
                                if (gesSettings.Active)
                                {
                                    var evDes = new ConfiguredEventDescriptor(evGuid, gesSettings.EventTypeID,
                                        strDescription, strName);

                                    this.bcon_ConfiguredEventList.Add(evDes);
                                }
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sends an action via PLC to GEMS.
        /// </summary>
        /// <param name="anAction"></param>
        /// <returns>True if action is successfully passed to GEMS, false otherwise.</returns>
        public virtual bool SendAction(GngAction anAction)
        {
            if (this.bcon_GscPLC != null)
            {
                try
                {
                    // The action is converted to bytes by its explicit cast; a failure to convert
                    // or send returns false instead of throwing.
                    if (this.bcon_GscPLC.SendAction((byte[])anAction))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        #endregion
    }
}
