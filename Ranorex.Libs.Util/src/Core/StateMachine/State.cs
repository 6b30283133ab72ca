using System;
using System.Collections.Generic;

namespace Ranorex.Core.StateMachine
{
    /// <summary>
    /// The state.
    /// </summary>
    /// <typeparam name="TStateObject">The item to associate with the state.</typeparam>
    public class State<TStateObject>
    {
        /// <summary>
        /// Delegate for the acceptance criteria.
        /// </summary>
        public delegate bool AcceptanceConditionDelegate(State<TStateObject> s);

        private AcceptanceConditionDelegate acceptanceCriteria;
        private readonly List<StateTransition<TStateObject>> outTransitions = new List<StateTransition<TStateObject>>();
        private readonly List<StateTransition<TStateObject>> backTransitions = new List<StateTransition<TStateObject>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="State{TStateObject}"/> class.
        /// </summary>
        /// <param name="stateObject">The state object.</param>
        public State(TStateObject stateObject)
        {
            StateObject = stateObject;
        }

        /// <summary>
        /// Gets or sets the state object.
        /// </summary>
        public TStateObject StateObject
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the out transitions.
        /// </summary>
        public IList<StateTransition<TStateObject>> OutTransitions => outTransitions;

        /// <summary>
        /// Gets the back transitions.
        /// </summary>
        public IList<StateTransition<TStateObject>> BackTransitions => backTransitions;

        /// <summary>
        /// Gets a value indicating whether this is an accepting state.
        /// </summary>
        public bool IsAcceptingState
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this state can be accepted.
        /// </summary>
        public bool CanAccept
        {
            get
            {
                // With no criteria set, the state can always be accepted.
                return acceptanceCriteria == null || acceptanceCriteria(this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether we can go to a next state.
        /// </summary>
        public bool CanGoToNext
        {
            get
            {
                // Transitions are checked in the order they were added; the first one whose
                // condition holds wins.
                foreach (var transition in outTransitions)
                {
                    if (transition.ConditionFulfilled())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we can go back.
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                foreach (var transition in backTransitions)
                {
                    if (transition.ConditionFulfilled())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the next state.
        /// </summary>
        public State<TStateObject> Next
        {
            get
            {
                // Uses the same first-match rule as CanGoToNext, so whenever CanGoToNext is true
                // this returns a state.
                foreach (var transition in outTransitions)
                {
                    if (transition.ConditionFulfilled())
                    {
                        return transition.TargetState;
                    }
                }

                // this_should_not_happen
                return (State<TStateObject>) null;
            }
        }

        /// <summary>
        /// Gets the back state.
        /// </summary>
        public State<TStateObject> Back
        {
            get
            {
                foreach (var transition in backTransitions)
                {
                    if (transition.ConditionFulfilled())
                    {
                        return transition.TargetState;
                    }
                }

                // this_should_not_happen
                return (State<TStateObject>) null;
            }
        }

        /// <summary>
        /// Transits into the given state.
        /// </summary>
        /// <param name="next">The next state.</param>
        /// <returns>A transition that allows for adding a condition.</returns>
        public StateTransition<TStateObject> GoTo(State<TStateObject> next)
        {
            // A transition added without If always fires, so any transition added after it is
            // never chosen.
            var trans = new StateTransition<TStateObject>(this, next);
            outTransitions.Add(trans);
            return trans;
        }

        /// <summary>
        /// Transits back to the given state
        /// </summary>
        /// <param name="previous">The previous state.</param>
        /// <returns>A transition that allows for adding a condition.</returns>
        public StateTransition<TStateObject> GoBack(State<TStateObject> previous)
        {
            var trans = new StateTransition<TStateObject>(this, previous);
            backTransitions.Add(trans);
            return trans;
        }

        /// <summary>
        /// Sets this state as accepting state.
        /// </summary>
        /// <returns>Returns the instance.</returns>
        public State<TStateObject> SetAsAcceptingState()
        {
            IsAcceptingState = true;
            return this;
        }

        /// <summary>
        /// Sets this state as accepting state.
        /// </summary>
        /// <param name="condition">A condition for this state to be an accepting state.</param>
        /// <returns>Returns the instance.</returns>
        public State<TStateObject> SetAsAcceptingState(AcceptanceConditionDelegate condition)
        {
            // A null condition behaves like the parameterless overload, since CanAccept treats
            // null as always accepted.
            IsAcceptingState = true;
            acceptanceCriteria = condition;
            return this;
        }
    }
}
