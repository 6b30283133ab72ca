using System;

namespace Ranorex.Core.StateMachine
{
    /// <summary>
    /// Represents a state condition for a transition from one state to an other. 
    /// </summary>
    /// <typeparam name="TStateObject">The type of objects to associate with the test state.</typeparam>
    public class StateCondition<TStateObject>
    {
        /// <summary>
        /// Represents the condition method that evaluates the current state
        /// </summary>
        /// <param name="curState">The current state</param>
        public delegate bool StateConditionDelegate(State<TStateObject> curState);

        /// <summary>
        /// Never null; the constructor rejects null.
        /// </summary>
        private readonly StateConditionDelegate condition;

        /// <summary>
        /// Initializes a new instance of the <see cref="StateCondition{TStateObject}"/> class.
        /// </summary>
        /// <param name="condition">A condition used to evaluate the current test state.</param>
        /// <exception cref="ArgumentNullException">The condition is null.</exception>
        public StateCondition(StateConditionDelegate condition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            this.condition = condition;
        }

        /// <summary>
        /// Passes the state it is given to the condition; it does not check the state for null.
        /// </summary>
        internal bool Evaluate(State<TStateObject> state)
        {
            return condition(state);
        }
    }
}
