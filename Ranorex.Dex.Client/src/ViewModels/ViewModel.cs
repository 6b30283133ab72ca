/*
 * Raises PropertyChanged for a property and then for each property chained to it. A derived class
 * declares chains in RegisterPropertyNotifications: WhenChanges names a source, each
 * ThenAlsoNotify appends a dependent to the shared chains map, and Notify walks that map
 * recursively. WithInterval instead starts a repeating timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Ranorex.Dex.Client.Common;

namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Base of all view models. Derived properties are declared in RegisterPropertyNotifications,
    /// which runs when the first listener subscribes to PropertyChanged.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<string, List<string>> chains = new Dictionary<string, List<string>>();
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Ensures the chains are declared once per instance, on the first subscription, even if
        /// handlers are later removed and added again.
        /// </summary>
        private bool notificationsRegistered;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChanged += value;
                if (!notificationsRegistered)
                {
                    notificationsRegistered = true;
                    RegisterPropertyNotifications(new ChainSource(this));
                }
            }
            remove { propertyChanged -= value; }
        }

        protected virtual void RegisterPropertyNotifications(IDefineChainSource notify)
        {
        }

        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values raise nothing; reference types without an Equals override are compared
            // by reference.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            Notify(propertyName, new HashSet<string>());
        }

        private void Notify(string propertyName, HashSet<string> done)
        {
            // Stops cycles and repeats: with chains A to B and B to A, changing A raises A, then
            // B, then stops when A comes round again.
            if (!done.Add(propertyName))
            {
                return;
            }

            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (chains.TryGetValue(propertyName, out var dependents))
            {
                dependents.ForEach(d => Notify(d, done));
            }
        }

        private sealed class ChainSource : IDefineChainSource, IDefineChain
        {
            private readonly ViewModel owner;
            private readonly string source;

            public ChainSource(ViewModel owner, string source = null)
            {
                this.owner = owner;
                this.source = source;
            }

            public IDefineChain WhenChanges(string propertyName)
            {
                return new ChainSource(owner, propertyName);
            }

            public IDefineChain ThenAlsoNotify(string propertyName)
            {
                // The first dependent of a source creates its list; later calls append, and
                // returning this lets calls chain.
                if (!owner.chains.TryGetValue(source, out var dependents))
                {
                    owner.chains[source] = dependents = new List<string>();
                }
                dependents.Add(propertyName);
                return this;
            }

            public IDisposable WithInterval(string propertyName, TimeSpan interval)
            {
                // Fires first after one interval, then every interval, on a thread-pool thread,
                // until the returned timer is disposed.
                return new Timer(_ => owner.OnPropertyChanged(propertyName), null, interval, interval);
            }

            public IDisposable WithInterval(Func<DelegateCommand> command, TimeSpan interval)
            {
                // The command is fetched again on each tick; a null command is skipped.
                return new Timer(_ => command()?.RaiseCanExecuteChanged(), null, interval, interval);
            }
        }
    }
}
