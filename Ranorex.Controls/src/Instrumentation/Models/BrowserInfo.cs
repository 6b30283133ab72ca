/*
 * Tracks one browser's instrumentation state for a bindable view. Toggling Selected moves
 * CurrentStatus between installed and pending states. Changes to CurrentStatus and
 * InstrumentationStatus are announced through PropertyChanged so bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ranorex.Controls.Instrumentation.Enums;

namespace Ranorex.Controls.Instrumentation.Models
{
    public class BrowserInfo : INotifyPropertyChanged
    {
        private bool _selected;
        private BrowserStatus _browserStatus;
        private InstrumentationStatus _instrumentationStatus;
        public event PropertyChangedEventHandler PropertyChanged;

        public BrowserInfo()
        {
            // Only the instrumentation status gets an explicit start value; the browser status
            // starts at its enum's default.
            _instrumentationStatus = InstrumentationStatus.NoChanges;
        }

        /// <summary>
        /// Derived from CurrentStatus and raises no notification of its own, so listeners must
        /// react to the CurrentStatus change instead.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return CurrentStatus != BrowserStatus.NotInstalled;
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                // Selecting queues or cancels a pending action: NotInstalled becomes
                // ToBeInstalled, and ToBeUninstalled goes back to AlreadyInstrumented. Deselecting
                // does the reverse, so selecting and then deselecting restores the starting
                // status. Any other status is left as it is. Only the CurrentStatus change is
                // announced; Selected itself raises nothing.
                _selected = value;
                if (value)
                {
                    if (CurrentStatus == BrowserStatus.NotInstalled)
                    {
                        CurrentStatus = BrowserStatus.ToBeInstalled;

                    }else if(CurrentStatus == BrowserStatus.ToBeUninstalled)
                    {
                        CurrentStatus = BrowserStatus.AlreadyInstrumented;
                    }
                }
                else
                {
                    if (CurrentStatus == BrowserStatus.AlreadyInstrumented)
                    {
                        CurrentStatus = BrowserStatus.ToBeUninstalled;

                    }else if(CurrentStatus == BrowserStatus.ToBeInstalled)
                    {
                        CurrentStatus = BrowserStatus.NotInstalled;
                    }
                }
            }
        }

        public BrowserStatus CurrentStatus
        {
            get { return _browserStatus; }
            set {
                _browserStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentStatus)));
            }
        }

        public InstrumentationStatus InstrumentationStatus
        {
            get {
                return _instrumentationStatus;
            }
            set {
                _instrumentationStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InstrumentationStatus)));
            }
        }

    }
}
