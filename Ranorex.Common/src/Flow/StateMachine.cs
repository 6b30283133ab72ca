/*
 * Builds and runs an event-driven state machine through a staged fluent builder. CreateBuilder
 * wraps an empty machine in a StateMachineBuilder, and CreateState registers states under unique
 * names. Configure then hands the same builder to the caller as IMachineSettings, where the caller
 * picks a fallback strategy, sets and activates the initial state, and chains
 * State(s).On(evt).GoTo(target) to add edges. PushEvent passes the event and the current state to
 * the strategy, which follows a matching edge and activates its target, or else handles the
 * missing edge. ToString renders the edges as a graph in DOT format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ranorex.Common;
using Ranorex.Common.Collections;
using Ranorex.Common.Data;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using JetBrains.Annotations;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Flow {
    public sealed class StateMachine<TEvent> {
        public interface IMachineBuilder {
            State CreateState([NotNull] Name name, [NotNull] Action activate);
            StateMachine<TEvent> Configure([NotNull] Action<IMachineSettings> cfg);
        }

        public interface IMachineSettings {
            IMachineSettings WhenNoEdgeAvailable(
                [NotNull] Func<TransitionStrategies, ITransitionStrategy> selectStrategy);

            IStateMachineBuilder WithInitialState(State state);
        }

        public interface IStateMachineConfigBuilderCont : IStateMachineBuilder {
            IStateBuilder And { get; }
        }

        public interface IStateMachineBuilder {
            IStateBuilder State(State s);
        }

        public interface ITransitionStrategy {
            State PushEvent(TEvent evt, State currentState);
        }

        /// <summary>
        /// A state is identified by its Name, runs its activate callback on entry, and maps each
        /// event to at most one target state.
        /// </summary>
        public sealed class State {
            private readonly Action activate;

            internal State(Name name, Action activate) {
                Name     = name.CheckNotNull("name");
                this.activate = activate.CheckNotNull("activate");
            }

            internal Name Name { get; }

            internal Dictionary<TEvent, State> Edges { get; } = new Dictionary<TEvent, State>();

            /// <summary>
            /// Dictionary.Add throws on a duplicate key, so configuring a second GoTo for the same
            /// event on the same state fails instead of overwriting the first.
            /// </summary>
            internal void AddTransition(TEvent evt, State target) {
                Edges.Add(evt, target);
            }

            /// <summary>
            /// Returns itself so that a strategy can activate a state and hand it back to PushEvent
            /// in one expression.
            /// </summary>
            internal State Activate() {
                activate();
                return this;
            }

            /// <summary>
            /// Holds the State that receives the edges plus the machine builder that GoTo returns,
            /// which lets calls chain.
            /// </summary>
            internal sealed class StateBuilder : IStateBuilder {
                private readonly State                machine;
                private readonly StateMachineBuilder  machineBuilder;

                public StateBuilder(StateMachineBuilder machineBuilder, State machine) {
                    this.machineBuilder = machineBuilder;
                    this.machine = machine;
                }

                public ITransitionBuilder On(TEvent evt) {
                    return new TransitionBuilder(this, evt);
                }

                private sealed class TransitionBuilder : ITransitionBuilder {
                    private readonly StateBuilder stateBuilder;
                    private readonly TEvent    evt;

                    public TransitionBuilder(StateBuilder stateBuilder, TEvent evt) {
                        this.stateBuilder   = stateBuilder;
                        this.evt = evt;
                    }

                    /// <summary>
                    /// The returned builder's And property gives back the latest state builder. So
                    /// State(a).On(x).GoTo(b).And.On(y).GoTo(c) adds the edges a-x-&gt;b and
                    /// a-y-&gt;c.
                    /// </summary>
                    public IStateMachineConfigBuilderCont GoTo(State target) {
                        stateBuilder.machine.AddTransition(evt, target);
                        return stateBuilder.machineBuilder;
                    }
                }
            }
        }

        public interface IStateBuilder {
            ITransitionBuilder On(TEvent evt);
        }

        public interface ITransitionBuilder {
            IStateMachineConfigBuilderCont GoTo(State target);
        }

        /// <summary>
        /// A single shared instance; each factory method returns a new strategy object.
        /// </summary>
        public class TransitionStrategies {
            public static TransitionStrategies Instance { get; } = new TransitionStrategies();

            private TransitionStrategies() { }

            public ITransitionStrategy ThrowError() { return new ThrowErrorStrategy(); }
            public ITransitionStrategy ReenterCurrentState() { return new ReenterStrategy(); }
            public ITransitionStrategy StayInCurrentState() { return new StayStrategy(); }

            private class ThrowErrorStrategy : ITransitionStrategy {
                public State PushEvent(TEvent evt, State currentState) {
                    State nextState;
                    if (currentState.Edges.TryGetValue(evt, out nextState))
                        return nextState.Activate();

                    // The message names the event and the state, then lists the events that do
                    // have edges from this state, or notes that it has none.
                    var mainMsg   = string.Format(Localization.NoOutgoingEdge2A, evt, currentState.Name);
                    var additionalMsg = currentState.Edges.Count > 0
                                            ? string.Format(Localization.HasEdges1A,
                                                            currentState.Edges.Keys.ToSetString())
                                            : Localization.HasNoEdges;
                    throw new InvalidOperationException(mainMsg + " " + additionalMsg + " " + Localization.StateMachineFix);
                }
            }

            private class ReenterStrategy : ITransitionStrategy {
                public State PushEvent(TEvent evt, State currentState) {
                    State nextState;
                    if (currentState.Edges.TryGetValue(evt, out nextState))
                        return nextState.Activate();
                    // With no matching edge, the current state's activate callback runs again.
                    return currentState.Activate();
                }
            }

            private class StayStrategy : ITransitionStrategy {
                public State PushEvent(TEvent evt, State currentState) {
                    State nextState;
                    if (currentState.Edges.TryGetValue(evt, out nextState))
                        return nextState.Activate();
                    // With no matching edge, the machine keeps the current state without running
                    // its activate callback.
                    return currentState;
                }
            }
        }

        private readonly OrderedSet<State> states;
        private          ITransitionStrategy transistor;
        private          State               currentState;

        private StateMachine() {
            // States count as equal when their names are equal, so the set's Add reports a
            // duplicate name as false.
            states = new OrderedSet<State>(KeyEqualityComparer<State>.Create(s => s.Name));
            // ThrowError stays the strategy unless WhenNoEdgeAvailable replaces it.
            transistor = TransitionStrategies.Instance.ThrowError(); 
        }

        public static IMachineBuilder CreateBuilder() {
            return new StateMachineBuilder(new StateMachine<TEvent>());
        }

        /// <summary>
        /// The current state changes only here and in WithInitialState. Returning this allows
        /// sm.PushEvent(a).PushEvent(b).
        /// </summary>
        public StateMachine<TEvent> PushEvent(TEvent evt) {
            currentState = transistor.PushEvent(evt, currentState);
            return this;
        }

        /// <summary>
        /// Each edge becomes one line indented by three spaces. For example, the event Start from
        /// "Idle" to "Busy Now" gives Idle-&gt;"Busy Now" [label=Start], because names that contain
        /// whitespace are quoted.
        /// </summary>
        public override string ToString() {
            string Transitions(int indent) {
                var sb = new System.Text.StringBuilder();
                foreach (var src in states) {
                    foreach (var outEdge in src.Edges) {
                        sb.Append(new string(' ', indent)); 
                        sb.Append(
                            Quote(src.Name.Value) + "->" + Quote(outEdge.Value.Name.Value) + " [label=" + Quote(outEdge.Key.ToString()) + "]").AppendLine();
                    }
                }
                return sb.ToString();
            }

            string Quote(string s) {
                if (s.Contains(" ") || s.Contains("\t") || s.Contains("\r") || s.Contains("\n"))
                    return "\"" + s + "\"";
                return s;
            }

            return "digraph g {\r\n" +
                   Transitions(3) +
                   "}";
        }

        /// <summary>
        /// Throws when another state with the same name was already registered on this machine.
        /// </summary>
        private State CreateState(Name name, Action activate) {
            var newState = new State(name, activate);
            if (!states.Add(newState)) {
                throw new InvalidOperationException(
                    $"Cannot add state '{name}' because a state with that name already exists.");
            }
            return newState;
        }

        /// <summary>
        /// A single object implements every builder stage, and each stage interface limits which
        /// calls the caller can make next.
        /// </summary>
        internal sealed class StateMachineBuilder : IMachineBuilder, 
                                                  IMachineSettings, 
                                                  IStateMachineBuilder,
                                                  IStateMachineConfigBuilderCont {
            private readonly StateMachine<TEvent>       toConfigure;
            private          State.StateBuilder  latestStateBuilder;


            public StateMachineBuilder(StateMachine<TEvent> sm) {
                toConfigure = sm;
            }

            public IStateBuilder And => latestStateBuilder;
            public State CreateState(Name name, Action activate) {
                return toConfigure.CreateState(name, activate);
            }

            /// <summary>
            /// Runs cfg immediately on this builder and then returns the machine it has configured.
            /// </summary>
            public StateMachine<TEvent> Configure(Action<IMachineSettings> cfg) {
                cfg(this);
                return toConfigure;
            }

            public IStateBuilder State(State state) {
                state.CheckNotNull("state");
                latestStateBuilder = new State.StateBuilder(this, state);
                return latestStateBuilder;
            }

            public IMachineSettings WhenNoEdgeAvailable(
                Func<TransitionStrategies, ITransitionStrategy> selectStrategy) {
                // The selected strategy applies to every later PushEvent on this machine.
                toConfigure.transistor = selectStrategy(TransitionStrategies.Instance);
                return this;
            }

            public IStateMachineBuilder WithInitialState(State state) {
                state.CheckNotNull("state");
                // The initial state's activate callback runs right here, before any event is
                // pushed.
                toConfigure.currentState = state.Activate();
                return this;
            }
        }
    }
}
