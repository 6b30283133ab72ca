using System;
using System.Globalization;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Defines the subscription with ThreadOption PublisherThread and a payload of TPayload.
    /// </summary>
    public class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference actionReference;
        private readonly IDelegateReference filterReference;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
        {
            if (actionReference == null)
                throw new ArgumentNullException(nameof(actionReference));
            if (!(actionReference.Target is Action<TPayload>))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Localization.InvalidDelegateRerefenceTypeException, typeof(Action<TPayload>).FullName), nameof(actionReference));
            if (filterReference == null)
                throw new ArgumentNullException(nameof(filterReference));
            if (!(filterReference.Target is Predicate<TPayload>))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Localization.InvalidDelegateRerefenceTypeException, typeof(Predicate<TPayload>).FullName), nameof(filterReference));

            this.actionReference = actionReference;
            this.filterReference = filterReference;
        }

        /// <summary>
        /// Null if the action's target was garbage collected.
        /// </summary>
        public Action<TPayload> Action => (Action<TPayload>)actionReference.Target;

        /// <summary>
        /// Null if the filter's target was garbage collected.
        /// </summary>
        public Predicate<TPayload> Filter => (Predicate<TPayload>)filterReference.Target;

        public SubscriptionToken SubscriptionToken { get; set; }

        /// <summary>
        /// The strategy passes the first argument to the action if the filter accepts it; null when
        /// action or filter are gone.
        /// </summary>
        public virtual Action<object[]> GetExecutionStrategy()
        {
            var action = Action;
            var filter = Filter;
            if (action == null || filter == null)
                return null;

            return arguments =>
            {
                var argument = default(TPayload);
                if (arguments != null && arguments.Length > 0 && arguments[0] != null)
                    argument = (TPayload)arguments[0];
                if (filter(argument))
                    InvokeAction(action, argument);
            };
        }

        /// <summary>
        /// Executes the action on the calling thread.
        /// </summary>
        public virtual void InvokeAction(Action<TPayload> action, TPayload argument)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            action(argument);
        }
    }
}
