using System;

namespace Ranorex.Core.StateMachine
{
    /// <summary>
    /// Represents a state transition.
    /// </summary>
    /// <typeparam name="TStateObject">The type of the items associated with the states.</typeparam>
    public class StateTransition<TStateObject>
    {
        /// <summary>
        /// Represents a delegate that compares source and test object properties.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>True if the condition is fullfilled, false otherwise.</returns>
        public delegate bool TransitionConditionDelegate(
            State<TStateObject> state);

        private readonly State<TStateObject> curState;
        private TransitionConditionDelegate condition;
        /// <summary>
        /// Defaults to false, so a transition given If without IsTrue fires only when the condition
        /// returns false.
        /// </summary>
        private bool expected;

        /// <summary>
        /// Initializes a new instance of the <see cref="StateTransition{TStateObject}"/> class.
        /// </summary>
        /// <param name="cur">The current state.</param>
        /// <param name="next">The next state.</param>
        public StateTransition(State<TStateObject> cur, State<TStateObject> next)
        {
            if (cur == null)
            {
                throw new ArgumentNullException("cur");
            }

            if (next == null)
            {
                throw new ArgumentNullException("next");
            }

            curState = cur;
            TargetState = next;
        }

        /// <summary>
        /// Gets the target state.
        /// </summary>
        public State<TStateObject> TargetState
        {
            get; private set;
        }

        /// <summary>
        /// Gets this transition in form of source <see cref="State{TStateObject}"/>, such that the next <b>.If(...)</b> will check this state.
        /// </summary>
        public State<TStateObject> With => curState;

        /// <summary>
        /// Gets this transition in form of source <see cref="State{TStateObject}"/>, such that the next <b>.If(...)</b> will check this state.
        /// </summary>
        public State<TStateObject> End => curState;

        /// <summary>
        /// Checks if the condition is fulfilled.
        /// </summary>
        /// <returns>True if it is, false otherwise.</returns>
        public bool ConditionFulfilled()
        {
            // With no condition the transition always fires; otherwise the condition result must
            // equal the expected value.
            return condition == null || (expected == condition(curState));
        }

        /// <summary>
        /// Sets a condition for the transition.
        /// </summary>
        /// <param name="cond">The condition.</param>
        /// <returns>Returns the transition to make it possible to chain calls together.</returns>
        public StateTransition<TStateObject> If(TransitionConditionDelegate cond)
        {
            condition = cond;
            return this;
        }

        /// <summary>
        /// Sets the condition to evaluate to True.
        /// </summary>
        /// <returns>Returns the transition to make it possible to chain calls together.</returns>
        public StateTransition<TStateObject> IsTrue()
        {
            expected = true;
            return this;
        }

        /// <summary>
        /// Sets the condition to evaluate to False.
        /// </summary>
        /// <returns>Returns the transition to make it possible to chain calls together.</returns>
        public StateTransition<TStateObject> IsFalse()
        {
            expected = false;
            return this;
        }
    }
}
