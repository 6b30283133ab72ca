/*
 * Base view model that combines user messages, validation and links to other view models. Errors
 * come from three sources: entries pushed through IValidationErrorHandler, per-property validators
 * added with AddValidation or AddAsyncValidation, and linked view models. HasError,
 * HasValidationErrors, HasErrorMessage and UserMessage all consult the linked models as well. WPF
 * reads per-property errors through the IDataErrorInfo indexer. Async validators cache their
 * latest result and raise PropertyChanged for their property, so the binding queries the indexer
 * again.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Mvvm.Binding;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Ranorex.Mvvm
{
    /// <summary>
    /// Abstract base class to inherit every view models from.
    /// </summary>
    /// <seealso cref="Bindable" />
    /// <seealso cref="System.ComponentModel.IDataErrorInfo" />
    public abstract class ViewModel : Bindable, IDataErrorInfo, IBindLinkable, IValidationErrorHandler, IRaisePropertyChanged,IMessageHost
    {
        private Binding.Message userMessage;
        protected const string NoErrors = "";

        /// <summary>
        /// A change to any of these names on a linked model re-raises all four here, because each
        /// of them also depends on the linked models.
        /// </summary>
        private static readonly HashSet<string> PropagateChangeProperties = new HashSet<string> {"UserMessage", "HasError", "HasErrorMessage", "HasValidationErrors"};
        /// <summary>
        /// A HashSet makes a repeated LinkWith of the same model a no-op.
        /// </summary>
        private readonly HashSet<ViewModel> linkedViewModels = new HashSet<ViewModel>();
        /// <summary>
        /// Errors pushed in from outside, keyed by property. Any entry counts as a validation
        /// error, whatever its text.
        /// </summary>
        private readonly Dictionary<Name, Readable> validationHandlerErrors = new Dictionary<Name, Readable>();
        /// <summary>
        /// At most one validator per property name, because Dictionary.Add throws on a second
        /// registration for the same name.
        /// </summary>
        private readonly Dictionary<string, Validator> validators = new Dictionary<string, Validator>();

        public ViewModel()
        {
        }

        public Binding.Message UserMessage
        {
            // A message set on this model wins. Otherwise the first non-null message of a linked
            // model is returned, in HashSet enumeration order.
            get => userMessage ??
                   linkedViewModels.Select(v => v.UserMessage)
                       .FirstOrDefault(m => m != null);

            private set => SetProperty(ref userMessage, value);
        }

        /// <summary>
        /// Wraps one property's validation function. Without an owner it runs the function on every
        /// read. With an owner it runs the function on the thread pool when triggered and caches
        /// the returned text.
        /// </summary>
        private class Validator
        {
            private readonly ApplyLastResultOnly validationsInProgress;
            private readonly ViewModel owner;
            private string propertyName;
            private Func<string> validate;
            /// <summary>
            /// Starts as NoErrors, so reads before the first async run completes report no error.
            /// </summary>
            private string asyncResult = NoErrors;

            private Validator(string propertyName, Func<string> validate, ViewModel owner)
            {
                propertyName.CheckNotNull(nameof(propertyName));
                validate.CheckNotNull(nameof(validate));

                this.propertyName = propertyName;
                this.validate = validate;
                this.owner = owner;
                if (IsAsync)
                {
                    validationsInProgress = new ApplyLastResultOnly();
                }
            }

            /// <summary>
            /// Whether a validator is async depends only on whether an owner was passed:
            /// NewAsyncValidation passes the view model, NewSyncValidation passes null.
            /// </summary>
            private bool IsAsync => owner != null;

            public static Validator NewAsyncValidation(string propertyName, Func<string> validator, ViewModel owner)
                => new Validator(propertyName, validator, owner);

            public static Validator NewSyncValidation(string propertyName, Func<string> validator)
                => new Validator(propertyName, validator, null);

            public string Validate() => IsAsync ? asyncResult : validate();

            /// <summary>
            /// Must only be called on async validators, since validationsInProgress is created only
            /// for them.
            /// </summary>
            public void Trigger()
            {
                // Each trigger starts a new Task.Run of the validation function and hands it to
                // validationsInProgress with Apply as the callback.
                validationsInProgress.Enqueue(Task.Run(validate), Apply);
            }

            /// <summary>
            /// If the task faulted, reading Result throws an AggregateException here. After the
            /// result is stored, PropertyChanged is raised for the validated property so WPF
            /// re-reads the indexer and picks up asyncResult.
            /// </summary>
            private void Apply(Task<string> error)
            {
                asyncResult = error.Result;
                TriggerFetchOfAsyncResult();
            }

            private void TriggerFetchOfAsyncResult()
            {
                owner.OnPropertyChanged(propertyName);
            }
        }

        public virtual bool HasError =>
            HasValidationErrors || HasErrorMessage || linkedViewModels.Any(l => l.HasError);

        public virtual bool HasErrorMessage => UserMessage != null || linkedViewModels.Any(l => l.UserMessage != null);

        /// <summary>
        /// Derived classes can set this text but cannot read it. IDataErrorInfo.Error returns it
        /// only while HasValidationErrors is true.
        /// </summary>
        protected string OverallValidationError { private get; set; } = NoErrors;

        /// <summary>
        /// Sync validators run on every read of this property, while async ones return their cached
        /// text. Whitespace-only results do not count, but any handler entry does.
        /// </summary>
        public bool HasValidationErrors
            =>
                validationHandlerErrors.Keys.Any() ||
                validators.Values.Select(v => v.Validate())
                    .Any(r => !string.IsNullOrWhiteSpace(r)) ||
                linkedViewModels.Any(vm => vm.HasValidationErrors);

        string IDataErrorInfo.Error => HasValidationErrors ? OverallValidationError : NoErrors;

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // A property without a registered validator reports no error.
                var error = NoErrors;
                if (validators.TryGetValue(columnName, out var validator))
                {
                    error = validator.Validate();
                }

                // Raised on each lookup so bindings on HasValidationErrors refresh whenever WPF
                // re-validates a column.
                OnPropertyChanged(nameof(HasValidationErrors));
                return error;
            }
        }

        public void LinkWith(ViewModel source)
        {
            source.CheckNotNull(nameof(source));

            // The handler is subscribed only on the first link to a given source, so it is never
            // attached twice.
            if (linkedViewModels.Add(source))
            {
                source.PropertyChanged += HandleLinkedViewModelPropertyChanged;
            }
        }

        protected bool SetProperty<T>(ref T backingField, T value, System.Linq.Expressions.Expression<Func<T>> property)
        {
            // The lambda must read a member directly, such as () => Title, which yields "Title".
            // Any other expression shape fails the cast to MemberExpression.
            return SetProperty(ref backingField, value, ((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            OnPropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Replaces any current message. Dismissing the message clears UserMessage.
        /// </summary>
        public void ShowMessage(Binding.Message message)
        {
            message.Owner = this;
            message.Dismissed += (s, e) => UserMessage = null;
            UserMessage = message;
        }


        /// <summary>
        /// The returned task stays pending until the message raises Dismissed, then completes with
        /// the result carried by that event.
        /// </summary>
        public Task<MessageBoxResult> ShowMessageBlockingAsync(Binding.Message message)
        {
            message.Owner = this;
            var tcs = new TaskCompletionSource<MessageBoxResult>();
            message.Dismissed += (s, e) =>
            {
                UserMessage = null;
                tcs.SetResult(e.Result);
            };
            UserMessage = message;
            return tcs.Task;
        }

        void IMessageHost.Dismiss()
        {
            UserMessage = null;
        }

        void IValidationErrorHandler.SetValidationError(Name propertyName, Readable error)
        {
            OnSetError(propertyName, error);
        }

        bool IValidationErrorHandler.ClearValidationError(Name propertyName)
        {
            return OnClearError(propertyName);
        }

        void IRaisePropertyChanged.RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Returns whether an entry existed, but raises the change notification even when nothing
        /// was removed.
        /// </summary>
        protected virtual bool OnClearError(Name propertyName)
        {
            var hadError = validationHandlerErrors.Remove(propertyName);
            OnPropertyChanged(nameof(HasValidationErrors));
            return hadError;
        }

        protected virtual void OnSetError(Name propertyName, Readable error)
        {
            // Indexer assignment replaces an earlier error for the same property instead of
            // throwing.
            validationHandlerErrors[propertyName] = error;
            OnPropertyChanged(nameof(HasValidationErrors));
        }

        protected void AddValidation(string propertyName, Func<string> validator)
        {
            validators.Add(propertyName, Validator.NewSyncValidation(propertyName, validator));
        }

        protected void AddAsyncValidation(string propertyName, Func<string> validator)
        {
            validators.Add(propertyName, Validator.NewAsyncValidation(propertyName, validator, this));
        }

        protected void TriggerAsyncValidation(string propertyName)
        {
            // Throws KeyNotFoundException for a property that has no registered validator.
            validators[propertyName].Trigger();
        }

        private void HandleLinkedViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property of a linked model are ignored.
            if (PropagateChangeProperties.Contains(e.PropertyName))
            {
                foreach (var p in PropagateChangeProperties)
                {
                    OnPropertyChanged(p);
                }
            }
        }
    }
}
