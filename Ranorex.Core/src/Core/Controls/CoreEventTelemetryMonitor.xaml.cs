/*
 * Window that shows telemetry event counts by using itself as the DataContext and exposing the
 * Data dictionary for binding. The main constructor assigns the data source's change callback,
 * overwriting any earlier one, so each change reloads Data and raises PropertyChanged to refresh
 * bindings. The parameterless constructor only fills in sample values for the designer.
 */
namespace Ranorex.Core.Controls
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows;
    using Contracts.Core.Telemetry;
    using Ranorex.Common.Validation;

	internal partial class CoreEventTelemetryMonitor : Window, INotifyPropertyChanged
	{
        public static readonly CoreEventTelemetryMonitor DesignTime;

		public IDictionary<string, int> Data { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public CoreEventTelemetryMonitor(ICoreEventTelemetryDataAccess data)
		{
            data.CheckNotNull(nameof(data));

			this.InitializeComponent();
			this.DataContext = this;

			this.Data = data.Data;
			data.OnDataChanged = () =>
				{
					this.Data = data.Data;
					this.OnPropertyChanged("Data");
				};
		}

        // Constructor for DesignTime-purposes
		public CoreEventTelemetryMonitor()
		{
			this.Data = new Dictionary<string, int> { { "Test1", 0 }, { "Test2", 2 } };
		}

        private void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
	}
}
