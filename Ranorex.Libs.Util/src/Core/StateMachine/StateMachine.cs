using System;
using System.Collections.Generic;

namespace Ranorex.Core.StateMachine
{
    /// <summary>
    /// Represents a state machine.
    /// </summary>
    /// <typeparam name="TStateObject">The type of the items associated with the states.</typeparam>
    public class StateMachine<TStateObject>
    {
        private readonly List<State<TStateObject>> otherStates =
            new List<State<TStateObject>>();

        /// <summary>
        /// Gets or sets the Start state. 
        /// </summary>
        public State<TStateObject> Start
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the end state.
        /// </summary>
        public State<TStateObject> End
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the current state.
        /// </summary>
        public State<TStateObject> CurrentState
        {
            get; private set;
        }

        /// <summary>
        /// Gets a list of all states.
        /// </summary>
        public IList<State<TStateObject>> OtherStates => otherStates;

        /// <summary>
        /// Gets a list containing the start, end, and other states.
        /// </summary>
        public IList<State<TStateObject>> AllStates
        {
            // Builds a new list each call, in the order start, others, end; null entries among the
            // other states are skipped.
            get
            {
                var states = new List<State<TStateObject>>();
                if (Start != null)
                {
                    states.Add(Start);
                }

                foreach (var testState in OtherStates)
                {
                    if (testState != null)
                    {
                        states.Add(testState);
                    }
                }

                if (End != null)
                {
                    states.Add(End);
                }

                return states;
            }
        }

        /// <summary>
        /// Gets the total number of states.
        /// </summary>
        public int StateCount => (Start != null ? 1 : 0) + (End != null ? 1 : 0) + otherStates.Count;

        /// <summary>
        /// Gets a value indicating whether we can go to the next state.
        /// </summary>
        public bool CanGoNext => CurrentState != null && CurrentState.CanGoToNext;

        /// <summary>
        /// Gets a value indicating whether we can go back.
        /// </summary>
        public bool CanGoBack => CurrentState != null && CurrentState.CanGoBack;

        /// <summary>
        /// Gets a value indicating whether we reached the end.
        /// </summary>
        public bool Finished => End != null && ReferenceEquals(CurrentState, End);

        /// <summary>
        /// Constructs a new state machine.
        /// </summary>
        /// <returns></returns>
        public static StateMachine<TStateObject> Construct()
        {
            return new StateMachine<TStateObject>();
        }

        /// <summary>
        /// Transits to the next state.
        /// </summary>
        public void GoNext()
        {
            // Also throws before WithStartState has been called, because CurrentState is still
            // null.
            if (CanGoNext == false)
            {
                throw new InvalidOperationException("There is no available followup state.");
            }

            CurrentState = CurrentState.Next;
        }

        /// <summary>
        /// Transits to the previous state.
        /// </summary>
        public void GoBack()
        {
            if (CanGoBack == false)
            {
                throw new InvalidOperationException("There is no available go back state.");
            }

            CurrentState = CurrentState.Back;
        }

        /// <summary>
        /// Adds another state.
        /// </summary>
        /// <param name="state">The state to be added.</param>
        /// <returns>Returns this StateMachine to make it possible to chain calls together.</returns>
        public StateMachine<TStateObject> AndState(State<TStateObject> state)
        {
            // Adding a state does not link it; reachability comes only from the transitions set on
            // each state.
            otherStates.Add(state);
            return this;
        }

        /// <summary>
        /// Adds a start state to the machine.
        /// </summary>
        /// <param name="state">The start state.</param>
        /// <returns>Returns this StateMachine to make it possible to chain calls together.</returns>
        public StateMachine<TStateObject> WithStartState(State<TStateObject> state)
        {
            // Also moves the current state to the new start, even in the middle of a run.
            Start = state;
            CurrentState = Start;
            return this;
        }

        /// <summary>
        /// Sets the state to mark the end.
        /// </summary>
        /// <param name="state">The end state.</param>
        /// <returns>Returns this StateMachine to make it possible to chain calls together.</returns>
        public StateMachine<TStateObject> AndEndState(State<TStateObject> state)
        {
            // Does not change the current state; Finished becomes true only once GoNext or GoBack
            // reaches this instance.
            End = state;
            return this;
        }

        /// <summary>
        /// Resets the machine. Sets the current state to the start state.
        /// </summary>
        public void Reset()
        {
            CurrentState = Start;
        }
    }
}
