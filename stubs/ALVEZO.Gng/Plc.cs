// Stand-in for the video server SDK's PLC (action channel) types (not served). With no server, a PLC is only created
// by a connected server, which the stand-in never is; the dispatcher hands actions to the handlers of their type.
using System;
using ALVEZO.Gng.Actions;

namespace ALVEZO.Gng.PLC
{
    public enum GngPlcNotificationType
    {
        PLCNT_ACTION,
        PLCNT_EVENTDATA
    }

    public class GngPlcEventData
    {
    }

    public class GngPlcNotification : IDisposable
    {
        private readonly GngPlcNotificationType type;
        private readonly byte[] action;

        public GngPlcNotification(GngPlcNotificationType type, byte[] action) { this.type = type; this.action = action; }

        public GngPlcNotificationType GetNotificationType() { return type; }

        public byte[] GetAction() { return action; }

        public GngPlcEventData GetEventData() { return new GngPlcEventData(); }

        public void Dispose() { }
    }

    public class PLCCallbackEventArgs : EventArgs
    {
        public PLCCallbackEventArgs(GngPlcNotification notification) { PlcNotification = notification; }

        public GngPlcNotification PlcNotification { get; }
    }

    public delegate void PLCCallbackEventHandler(object sender, PLCCallbackEventArgs e);

    public class Dispatcher
    {
        public event EventHandler<Actions.System.CustomAction> CustomAction;
        public event EventHandler<Actions.System.UserLogin> UserLogin;
        public event EventHandler<Actions.System.DatabaseRecordingInfoTotal> DatabaseRecordingInfoTotal;
        public event EventHandler<Actions.ViewerNotification.ViewerConnected> ViewerConnected;

        public void Dispatch(GngAction action)
        {
            if (action is Actions.System.CustomAction) CustomAction?.Invoke(this, (Actions.System.CustomAction)action);
            else if (action is Actions.System.UserLogin) UserLogin?.Invoke(this, (Actions.System.UserLogin)action);
            else if (action is Actions.System.DatabaseRecordingInfoTotal) DatabaseRecordingInfoTotal?.Invoke(this, (Actions.System.DatabaseRecordingInfoTotal)action);
            else if (action is Actions.ViewerNotification.ViewerConnected) ViewerConnected?.Invoke(this, (Actions.ViewerNotification.ViewerConnected)action);
        }
    }

    public class GngPLCWrapper : IDisposable
    {
        public event PLCCallbackEventHandler PLCCallback;

        public int[] SubscribedActions { get; private set; } = new int[0];

        public void UnsubscribeAll() { SubscribedActions = new int[0]; }

        public void SubscribeActions(int[] actionCodes) { SubscribedActions = actionCodes; }

        public void SubscribeEventsAll() { }

        public void OpenPushCallback() { }

        public void CloseCallback() { }

        /// <summary>Sends an action; the stand-in has no server, so a subscribed action comes straight back.</summary>
        public bool SendAction(byte[] action)
        {
            var sent = GngAction.Create(action);
            if (sent == null) return false;
            if (Array.IndexOf(SubscribedActions, sent.ActionCode) >= 0)
                PLCCallback?.Invoke(this, new PLCCallbackEventArgs(new GngPlcNotification(GngPlcNotificationType.PLCNT_ACTION, action)));
            return true;
        }

        public void Dispose() { }
    }
}
