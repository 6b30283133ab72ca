/*
 * Base for commands that can re-raise CanExecuteChanged from another object's PropertyChanged.
 * InvalidateWhenInternal subscribes to a source. ChangesInternal can narrow the reaction to listed
 * property names; without a filter, every change counts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.Commands
{
    public abstract class Command : ICommand
    {
        protected static readonly Predicate<Object> CanAlwaysExecute = _ => true;
        private HashSet<string> updateFilter;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract Boolean CanExecute(Object parameter);
        
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public abstract void Execute(Object parameter);

        /// <inheritdoc/>
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc/>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void ChangesInternal(params string[] propertyNames)
        {
            // An empty call keeps any earlier filter, and a non-empty call replaces it entirely.
            if (propertyNames.Length > 0)
            {
                updateFilter = new HashSet<string>(propertyNames);
            }
        }

        protected void InvalidateWhenInternal(INotifyPropertyChanged updateSource)
        {
            updateSource.CheckNotNull(nameof(updateSource));
            // Each call adds another subscription, so the same source passed twice raises
            // CanExecuteChanged twice per change.
            updateSource.PropertyChanged += HandleUpdateSourceChanged;
        }

        private void HandleUpdateSourceChanged(Object sender, PropertyChangedEventArgs e)
        {
            // A missing or empty filter means any property name, including null, triggers a
            // re-query.
            Boolean NoFilter() { return updateFilter == null || updateFilter.Count <= 0; }
            if (NoFilter() || updateFilter.Contains(e.PropertyName))
            {
                RaiseCanExecuteChanged();
            }
        }
    }
}
