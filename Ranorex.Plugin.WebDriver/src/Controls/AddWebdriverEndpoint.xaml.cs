/*
 * Code-behind for the add-endpoint control. It implements IAddEndpointControl by delegating to its
 * own view model and setting that view model as the data context. Every view model property change
 * is re-raised as a change of Info, so the host re-reads the endpoint info. The control reports a
 * single step and does no work after the endpoint is added.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Ranorex.Common.Types;
using Ranorex.Core.Remote;
using Ranorex.Plugin.Driver;

namespace Ranorex.Plugin.Controls
{
    /// <summary>
    /// Interaction logic for AddWebdriverEndpoint.xaml
    /// </summary>
    internal partial class AddWebdriverEndpoint : IAddEndpointControl, INotifyPropertyChanged
    {
        private readonly AddWebDriverEndpointViewModel viewModel = new AddWebDriverEndpointViewModel(new EndpointService(() => true));

        public AddWebdriverEndpoint()
        {
            InitializeComponent();
            DataContext = viewModel;
            // Any property change, not only a name or URL edit, is forwarded as an Info change.
            viewModel.PropertyChanged += (s, e) => OnPropertyChanged("Info");
        }

        public Opt<IEndpointInfo> Info => viewModel.EndpointInfo;
        public RemotePlugin Plugin { get; set; }
        public int NumberOfSteps => 1;

        public event PropertyChangedEventHandler PropertyChanged;

        public Task AfterEndpointAdded(IEndpointInfo info, Action<Exception> onError)
        {
            // Already-completed task: there is no follow-up work after adding.
            return Task.FromResult(true);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the values are equal by object.Equals.
        /// </summary>
        private bool SetProperty<T>(ref T backingField, T value, string propertyName)
        {
            if (Equals(backingField, value))
                return false;

            backingField = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
