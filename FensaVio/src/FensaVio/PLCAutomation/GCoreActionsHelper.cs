/*
 * Sends actions to a server over the connection that a GCoreServerHelper hands out, and waits for
 * a user to log in on a client. Each public method asks the helper for the connection under an
 * empty-string key and checks that its status is cstConnect. It then builds a GngAction from
 * action text or from a CustomAction's bytes, sends it, and disposes it. The ActivateRanorexOutput
 * flag gates every Ranorex Report call but never the exceptions. Send failures are reported and
 * rethrown as a new Exception whose message starts with "GCoreServerHelper: ", and a missing or
 * disconnected connection throws the not-connected resource message.
 */
using Common;
using ALVEZO.Gng.Actions;
using ALVEZO.Gng.Actions.System;
using FensaVio.Properties;
using Ranorex;
using System;

namespace FensaVio.PLCAutomation
{
	/// <summary>
	/// This class implements all actions that can be sent to the G-Core
	/// </summary>
	public class GCoreActionsHelper
	{
		#region GCoreActionsHelper
		/// <summary>
		/// Constructor of GCoreActionsHelper
		/// Stores the server connection helper
		/// </summary>
		/// <param name="connectionBase">Reference to a GCoreServerHelper class</param>
		public GCoreActionsHelper(GCoreServerHelper connectionBase)
		{
			// The helper is not checked for null here; every public method calls GetConnection on
			// it, so a null helper fails on the first call.
			_gcoreServerHelper = connectionBase;		            
		}
		#endregion
        #region Private_Variables
        private GCoreServerHelper _gcoreServerHelper = null;
        /// <summary>
        /// Starts as true, so reports are written until a script sets the property to false.
        /// </summary>
        private bool _ActivateRanorexOutput = true;
        #endregion
        #region Properties
        /// <summary>
		/// Property that can be used from script to determine if Ranorex message shall be created
		/// </summary>
		public bool ActivateRanorexOutput
		{
			set
			{
				this._ActivateRanorexOutput = value;
			}
			get 
			{
				return _ActivateRanorexOutput;
			}
		}
		#endregion
		#region Public Functions
		#region SendAction
		/// <summary>
		/// Sends an Action directly to G-Core
		/// </summary>        
		/// <param name="actionString">ActionString send to the G-Core Server</param>
		public void SendActionByString(string actionString)
		{
			// Every method passes the same empty key, so all actions go to whichever connection
			// the helper returns for it.
			FensaVioConnectionClass connectionBase1 = _gcoreServerHelper.GetConnection("");
			// A null connection counts as cstDisconnect, so it takes the same not-connected branch
			// as a connection that exists but is not connected.
			if (((connectionBase1 != null) ? connectionBase1.Status : ConnectionStatus.cstDisconnect) == ConnectionStatus.cstConnect)
			{
				// A null or empty action string skips the send without any report or exception,
				// and the method just returns.
				if (!String.IsNullOrEmpty(actionString))
				{
					try
					{
                        using (GngAction action = GngAction.Create(actionString))
                        {
                            // If Create returns null, the throw below is caught by this method's
                            // own catch and thrown again. With output on, "Unable to create Action
                            // X" is reported twice, and the caller gets "GCoreServerHelper: Unable
                            // to create Action X".
                            if (action != null)
                            {
                                connectionBase1.SendAction(action);
                                if (_ActivateRanorexOutput)
                                {
                                    Report.Info($"Action {actionString} sent to {connectionBase1.Address}");
                                }
                            }
                            else
                            {
                                if (_ActivateRanorexOutput)
                                {
                                    Report.Failure($"Unable to create Action {actionString}");
                                }
                                throw new Exception($"Unable to create Action {actionString}");
                            }
                        }
					}
					catch (Exception ex)
					{
						if (_ActivateRanorexOutput)
						{
							Report.Failure(ex.Message);
						}
						throw new Exception($"GCoreServerHelper: {ex.Message}");						
					}
				}
			}
			else
			{
				if (_ActivateRanorexOutput)
				{
					Report.Failure($"{ToString()}: {Resources.Error_NotConnected}");
				}
				throw new Exception(Resources.Error_NotConnected);				
			}
		}
		#endregion
        #region ViewerConnectLive
        /// <summary>
        /// Sends a ViewerConnectLive action to a viewer
        /// </summary>        
        /// <param name="viewer">Viewer that shall recevie the ViewerConnect action</param>
        /// <param name="channelNumber">Channelnumber that shall be used for ViewerConnect action</param>
        public void SendViewerConnectLive(string viewer, string channelNumber)
        {
            // Both values are parsed before the connection check and outside the try. If a parsed
            // long falls outside the int range, Convert.ToInt32 throws OverflowException unwrapped
            // and without a report.
            int viewerID = Convert.ToInt32(AutomationHelperFunctions.ConvertStringToInt64(viewer));
            int channelID = Convert.ToInt32(AutomationHelperFunctions.ConvertStringToInt64(channelNumber));
            FensaVioConnectionClass connectionBase1 = _gcoreServerHelper.GetConnection("");
            if (connectionBase1?.Status == ConnectionStatus.cstConnect)
            {
                // A zero or negative viewer or channel returns without sending, reporting or
                // throwing.
                if (viewerID > 0 && channelID > 0)
                {
                    //Concat ActionString
                    string actionString = $"ViewerConnectLive (Viewer: {viewerID}, Channel: {channelID})";
                    try
                    {
                        using (GngAction action = GngAction.Create(actionString))
                        {
                            connectionBase1.SendAction(action);
                            if (_ActivateRanorexOutput)
                            {
                                // This logs the action's own ActionText instead of the input
                                // string, and reads it before the using block disposes the action.
                                Report.Info($"Action {action.ActionText} sent to {connectionBase1.Address}");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Failure(ex.Message);
                        }
                        throw new Exception($"GCoreServerHelper: {ex.Message}");
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure($"{ToString()}: {Resources.Error_NotConnected}");
                }
                throw new Exception(Resources.Error_NotConnected);                
            }

        }
        /// <summary>
        /// Sends a Viewerconnect X-Times. Viewer ID is increased with every loop.
        /// </summary>
        /// <param name="startViewer">Viewer that shall recevie the first ViewerConnect action</param>
        /// <param name="channelNumber">Channelnumber that shall be used for ViewerConnect action</param>
        /// <param name="counter">Loop counter</param>
        public void SendViewerConnectLiveXTimes(string startViewer, string channelNumber, string counter)
        {
            // Unlike SendViewerConnectLive, the values stay long, so no int range check applies to
            // them.
            long viewerID = AutomationHelperFunctions.ConvertStringToInt64(startViewer);
            long channelID = AutomationHelperFunctions.ConvertStringToInt64(channelNumber);
            long counterX = AutomationHelperFunctions.ConvertStringToInt64(counter);
            FensaVioConnectionClass connectionBase1 = _gcoreServerHelper.GetConnection("");
            if (connectionBase1?.Status == ConnectionStatus.cstConnect)
            {
                if (viewerID > 0L && channelID > 0L && counterX > 0L)
                {
                    // The int counter is compared with the long counterX; every pass uses the same
                    // channel and the current viewerID.
                    for (int i = 0; i < counterX; i++)
                    {
                        string actionString = $"ViewerConnectLive (Viewer: {viewerID}, Channel: {channelID})";
                        try
                        {
                            using (GngAction action = GngAction.Create(actionString))
                            {
                                connectionBase1.SendAction(action);
                                if (_ActivateRanorexOutput)
                                {
                                    Report.Info($"Action {actionString} sent to {connectionBase1.Address}");
                                }
                            }
                            // The viewer advances only after a send succeeds. For example,
                            // startViewer "5" and counter "3" send to viewers 5, 6 and 7. A
                            // failure on viewer 6 throws at once, and the send to viewer 5 stays
                            // done.
                            viewerID++;
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Failure(ex.Message);
                            }
                            throw new Exception($"GCoreServerHelper: {ex.Message}");
                        }
                    }
                    // If any of the three values is not positive, the method falls through to its
                    // end without sending or throwing.
                    return;
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure($"{ToString()}: {Resources.Error_NotConnected}");
                }
                throw new Exception(Resources.Error_NotConnected);                
            }
        }
        #endregion
        #region SendViewerClear
        /// <summary>
        /// Sends Viewer clear to Viewer
        /// </summary>        
        /// <param name="startViewer">Viewer that shall recevie the ViewerClear action</param>
        /// <param name="counter">Loop counter</param>
        public void SendViewerClearXTimes(string startViewer, string counter)
        {
            // Same loop pattern as SendViewerConnectLiveXTimes, without a channel: startViewer "2"
            // and counter "2" send "ViewerClear (Viewer: 2)" and then "ViewerClear (Viewer: 3)".
            long viewerID = AutomationHelperFunctions.ConvertStringToInt64(startViewer);
            long counterX = AutomationHelperFunctions.ConvertStringToInt64(counter);
            FensaVioConnectionClass connectionBase1 = _gcoreServerHelper.GetConnection("");
            if (connectionBase1?.Status == ConnectionStatus.cstConnect)
            {
                if (viewerID > 0L && counterX > 0L)
                {
                    for (int i = 0; i < counterX; i++)
                    {
                        string actionString = $"ViewerClear (Viewer: {viewerID})";
                        try
                        {
                            using (GngAction action = GngAction.Create(actionString))
                            {
                                connectionBase1.SendAction(action);
                                if (_ActivateRanorexOutput)
                                {
                                    Report.Info($"Action {actionString} sent to {connectionBase1.Address}");
                                }
                            }
                            viewerID++;
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput)
                            {
                                Report.Failure(ex.Message);
                            }
                            throw new Exception($"GCoreServerHelper: {ex.Message}");
                        }
                    }
                    return;
                }
            }
            else
            {
                if (_ActivateRanorexOutput)
                {
                    Report.Failure($"{ToString()}: {Resources.Error_NotConnected}");
                }
                throw new Exception(Resources.Error_NotConnected);                
            }
        }
        #endregion
        #region Send_Custom_Action
        /// <summary>
        /// Sends a custom action to the G-Core
        /// </summary>        
        /// <param name="actionId">ActionID of the custom action that shall be sent</param>
        /// <param name="actionText">Action text that shall be sent along with the action id</param>
        public void SendCustomAction(string actionId, string actionText)
        {            
               // The id is parsed before the connection is checked, so parse behaviour does not
               // depend on the connection state.
               long myActionId = AutomationHelperFunctions.ConvertStringToInt64(actionId);
               FensaVioConnectionClass connectionBase1 = _gcoreServerHelper.GetConnection("");            
               // The CustomAction is built before the connection check; the using block below
               // disposes it on both the send path and the not-connected path.
               CustomAction customAction = new CustomAction
                    {                        
                        Int = myActionId,
                        String = actionText
                    };
               using (customAction)
               { 
                    // With customAction just constructed, the connection status decides the
                    // branch; when not connected, the else branch reports and throws the
                    // not-connected message.
                    if (connectionBase1?.Status == ConnectionStatus.cstConnect && customAction != null)
                    {
                          try
                          {
                             // The explicit cast needs a conversion from CustomAction to byte[],
                             // so the action is created from those bytes rather than from action
                             // text as in the other methods.
                             using (GngAction action = GngAction.Create((byte[])customAction))
							 {
								connectionBase1.SendAction(action);
                                if (_ActivateRanorexOutput)
                                {
                                    // The report uses the CustomAction's ActionText, read while
                                    // both objects are still undisposed.
                                    Report.Info($"Action {customAction.ActionText} sent to {connectionBase1.Address}");
                                }
							 }							
						  }
						catch (Exception ex)
						{
                                 if (_ActivateRanorexOutput)
                                 {
                                        Report.Failure(ex.Message);
                                 }
                                 throw new Exception($"GCoreServerHelper: {ex.Message}");
						}
				    }
                        else
                        {
                            if (_ActivateRanorexOutput)
                            {
                               Report.Failure($"{ToString()}: {Resources.Error_NotConnected}");
                            }
                           throw new Exception(Resources.Error_NotConnected);
                        }
			   }            
		}
        #endregion
        #region Wait_For_User_Login
        /// <summary>
        /// Waits for a specified user to log in
        /// </summary>        
        /// <param name="clientName">Clientname to log in</param>
        /// <param name="userName">Username that has to log in to the client</param>
        /// <param name="clientType">Clienttype e.g. G-View, G-SupplyChain, G-WEB, G-Set</param>
        public void WaitForUserLogin(string clientName, string userName, string clientType)
        {
            // Stays false if the wait throws, so a swallowed exception ends in the same "did not
            // login" exception as a timed-out wait.
            bool userLoggedIn = false;
            // The value returned by CheckHostName, not clientName itself, is used for the wait and
            // in every message below.
            string computerName = AutomationHelperFunctions.CheckHostName(clientName);
            if (_ActivateRanorexOutput)
            {
                // This report is written before the connection check, so it appears even when the
                // method then throws not-connected.
                Report.Info($"Waiting for UserLogin of user: {userName} on: {computerName} with {clientType}");
            }                      
                FensaVioConnectionClass connectionBase1 = _gcoreServerHelper.GetConnection("");
                if (connectionBase1?.Status == ConnectionStatus.cstConnect)
                {
                    try
                    {
				        // The client type name is first mapped to an int flag by GetClientType,
				        // and any blocking or timeout happens inside the connection's
				        // WaitForUserLogin.
				        userLoggedIn = connectionBase1.WaitForUserLogin(computerName, userName, GetClientType(clientType));
                    }
                    catch
                    {
                    }
                    // The empty catch above discards any exception from the wait, so the caller
                    // sees only this method's own message.
                    if (userLoggedIn)
                    {
                        if (_ActivateRanorexOutput)
                        {
                            Report.Info($"User {userName} logged in on {computerName} with {clientType}");
                        }
                    }
                    else
                    {
                        if (_ActivateRanorexOutput)
                        {
                            // Report.Error is used here, while the other failure paths in this
                            // class use Report.Failure.
                            Report.Error($"User {userName} did not login within expected time on {computerName} with {clientType}!");
                        }
                       throw new Exception($"User {userName} did not login within expected time on {computerName} with {clientType}!");
                    }
                }
                else
                {
                    if (_ActivateRanorexOutput)
                    {
                        Report.Failure($"{ToString()}: {Resources.Error_NotConnected}");
                    }
                    throw new Exception(Resources.Error_NotConnected);                    
                }           
        }
        #endregion
        #region GetClientType
        /// <summary>
		/// Returns the client type flag for a client type name
		/// </summary>
		private int GetClientType(string clientType)
		{
			// Matching is exact and case-sensitive, so "G-WEB" or "g-view" match no case and
			// return ctf_Ignore.
			switch (clientType)
			{
				case "G-View":
					return (int)ClientTypeFlags.ctf_AX_BaseServiceClient;
				case "G-Set":
					return (int)ClientTypeFlags.ctf_VmServiceClient;
				case "G-Web":
					return (int)ClientTypeFlags.ctf_WebGateway;
                case "PLC Simulator":
                    return (int)ClientTypeFlags.ctf_PLCSimulator;                                  
                 case "SDK-Client":
                        return (int)ClientTypeFlags.ctf_HlpServiceClient;
				case "G-SupplyChain":
					return (int)ClientTypeFlags.ctf_SCViewer_Interface;
                // Null, empty and any unlisted names reach default, because a null string matches
                // no case constant in a C# switch.
                default: return (int)ClientTypeFlags.ctf_Ignore;
			}
		}		
		#endregion
		#endregion
    }
}
