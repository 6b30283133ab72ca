/*
 * Tracks the driver's state for the launcher. A new instance is Initialised. Start moves it to
 * Starting, and a three-second dispatcher timer moves it to Running. Stop returns it to
 * Initialised, and Terminate sets Uninitialised. OnStatusChange fires on entering Running and on
 * Stop, but not on Starting or Uninitialised.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;



namespace RanorexDriverLauncher
{
    public class DeviceManager : IDeviceManager
    {
        public string DeviceName { get; private set; }
        public DeviceStatus Status { get; private set; }

        public delegate void StatusChangeEvent();

        public event StatusChangeEvent OnStatusChange;

        private DispatcherTimer _statusTimer;

        public DeviceManager()
        {
            Status = DeviceStatus.Initialised;
        }

        /// <summary>
        /// The state change matters only after Terminate, because the constructor already sets
        /// Initialised.
        /// </summary>
        public void Initialise()
        {
            if (Status == DeviceStatus.Uninitialised)
                Status = DeviceStatus.Initialised;

            DeviceName = "Ranorex Driver";
        }

        public void Start()
        {
            // Calling Start again while Starting or Running does nothing.
            if (Status != DeviceStatus.Initialised) return;

            this.Status = DeviceStatus.Starting;
            
            // This constructor starts the timer at once. The tick arrives through the dispatcher
            // of the thread that called Start, so that thread must process messages for Running to
            // be reached.
            this._statusTimer = new DispatcherTimer(interval: TimeSpan.FromSeconds(3), priority: DispatcherPriority.Normal,
                callback: (s, e) =>
                {
                    this.KillTimer();
                    this.Status = DeviceStatus.Running;

                    this._statusTimer = null;
                    OnStatusChange?.Invoke();
                },
                dispatcher: Dispatcher.CurrentDispatcher);


        }

        public void Stop()
        {
            if (Status != DeviceStatus.Running) return;
            Status = DeviceStatus.Initialised;
            OnStatusChange?.Invoke();
        }

        public void Terminate()
        {
            // Killing the timer first keeps a pending tick from setting Running after termination.
            this.KillTimer();
            this.Stop();
            Status = DeviceStatus.Uninitialised;
        }

        private void KillTimer()
        {
            if(this._statusTimer != null)
            { 
                this._statusTimer.Stop();
                this._statusTimer = null;
            }
        }

        public List<KeyValuePair<string, bool>> StatusFlags
        {
            get
            {
                var res = new List<KeyValuePair<string, bool>>();
                // Starting and Error yield an empty list, as Uninitialised does.
                switch (Status)
                {
                    case DeviceStatus.Running:
                        res.Add(new KeyValuePair<string, bool>("Ranorex Driver Online", true));
                        break;
                    case DeviceStatus.Initialised:
                        res.Add(new KeyValuePair<string, bool>("Ranorex Driver Online", false));
                        break;
                    case DeviceStatus.Uninitialised:
                        break;
                    case DeviceStatus.Error:
                        break;
                    default:
                        break;
                }
                return res;
            }
        }
    }
}
