/*
 * Turns a list of key down/up events into a text key sequence by running a small state machine.
 * ReadKeyEventArg folds repeated presses of one key, and the release that ends them, into a single
 * StateContext. The current state's Execute appends to one shared StringBuilder and returns a
 * signal. The transition table maps the state's type and that signal to a factory for the next
 * state. Reading stops when the list is used up, and the builder's text is the result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using NLog;

using Ranorex.Common.Validation;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class Optimizer : IKeystrokeHandler
    {
        /// <summary>
        /// Built once; keys are (current state type, signal) pairs, and values build the next state
        /// from the result.
        /// </summary>
        private static readonly Dictionary<StateTransition, Func<OptimizationStateResult, IState>> transitionTable = ConstructTransitionTable();
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reads from index and advances it past every event it consumes; returns null only when
        /// index is already at the end.
        /// </summary>
        private static StateContext ReadKeyEventArg(IList<KeyValuePair<KeyEventArgs, bool>> keyEventsList, Keyboard.KeyEventToStringHelper keyEventHelper, StringBuilder outputString, ref int index)
        {
            if (index == keyEventsList.Count)
            {
                return null;
            }

            var currentKeyEvent = keyEventsList[index++];
            // An up event on its own counts 0 presses; a down event counts 1 and grows by one per
            // immediate repeat of the same key.
            var downCounter = currentKeyEvent.Value ? 1 : 0;
            // An up event, or a down event at the end of the list, is returned alone.
            if (index == keyEventsList.Count || !currentKeyEvent.Value)
            {
                return new StateContext(currentKeyEvent.Key, keyEventHelper, outputString, downCounter, currentKeyEvent.Value);
            }

            var nextKeyEvent = keyEventsList[index];
            // Example: A down, A down, A up, B down gives one context for A up with DownCount 2
            // and IsDown false, and leaves index on B.
            while (Keyboard.AreSameKeys(currentKeyEvent.Key, nextKeyEvent.Key))
            {
                // When the Modifiers differ, the earlier event is kept, so its key and its Value
                // decide what the context reports.
                if (currentKeyEvent.Key.Modifiers == nextKeyEvent.Key.Modifiers)
                {
                    currentKeyEvent = nextKeyEvent;
                }

                index++;
                // The release ends the run and is consumed, but adds no press.
                if (!nextKeyEvent.Value)
                {
                    break;
                }

                downCounter++;

                // A run of presses with no release at the end of the list keeps IsDown true.
                if (index == keyEventsList.Count)
                {
                    break;
                }

                nextKeyEvent = keyEventsList[index];
            }

            return new StateContext(currentKeyEvent.Key, keyEventHelper, outputString, downCounter, currentKeyEvent.Value);
        }

        private static Dictionary<StateTransition, Func<OptimizationStateResult, IState>> ConstructTransitionTable()
        {
            // Any state and signal pair missing here makes NextState throw. Space and Back map to
            // CreateSkipState, and each capital signal maps to CreateCapitalState.
            var table = new Dictionary<StateTransition, Func<OptimizationStateResult, IState>>
                            {
                                { new StateTransition(typeof(DefaultState), KeySignal.Default), CreateDefaultState },
                                { new StateTransition(typeof(DefaultState), KeySignal.Shift), CreateShiftState },
                                { new StateTransition(typeof(DefaultState), KeySignal.Space), CreateSkipState },
                                { new StateTransition(typeof(DefaultState), KeySignal.Back), CreateSkipState },
                                { new StateTransition(typeof(DefaultState), KeySignal.Capital), CreateCapitalState },
                                { new StateTransition(typeof(DefaultState), KeySignal.Modifier), CreateModifierState },

                                { new StateTransition(typeof(SpaceState), KeySignal.Default), CreateDefaultState },
                                { new StateTransition(typeof(SpaceState), KeySignal.CapitalLetter), CreateCapitalState },
                                { new StateTransition(typeof(SpaceState), KeySignal.Shift), CreateShiftState },

                                { new StateTransition(typeof(BackspaceState), KeySignal.Default), CreateDefaultState },

                                { new StateTransition(typeof(ShiftState), KeySignal.Default), CreateDefaultState },
                                { new StateTransition(typeof(ShiftState), KeySignal.Shift), CreateShiftState },
                                { new StateTransition(typeof(ShiftState), KeySignal.Modifier), CreateModifierState },
                                { new StateTransition(typeof(ShiftState), KeySignal.Space), CreateSkipState },

                                { new StateTransition(typeof(ModifierState), KeySignal.Modifier), CreateModifierState },
                                { new StateTransition(typeof(ModifierState), KeySignal.Default), CreateDefaultState },

                                { new StateTransition(typeof(CapitalEntryState), KeySignal.Default), CreateDefaultState },
                                { new StateTransition(typeof(CapitalEntryState), KeySignal.CapitalLetter), CreateCapitalState },
                                { new StateTransition(typeof(CapitalEntryState), KeySignal.CapitalNonLetter), CreateCapitalState },
                                { new StateTransition(typeof(CapitalEntryState), KeySignal.Modifier), CreateModifierState },

                                { new StateTransition(typeof(CapitalLetterState), KeySignal.Default), CreateDefaultState },
                                { new StateTransition(typeof(CapitalLetterState), KeySignal.CapitalLetter), CreateCapitalState },
                                { new StateTransition(typeof(CapitalLetterState), KeySignal.CapitalNonLetter), CreateCapitalState },
                                { new StateTransition(typeof(CapitalLetterState), KeySignal.Modifier), CreateModifierState },
                                { new StateTransition(typeof(CapitalLetterState), KeySignal.Space), CreateSkipState },

                                { new StateTransition(typeof(CapitalNoLetterState), KeySignal.Default), CreateDefaultState },
                                { new StateTransition(typeof(CapitalNoLetterState), KeySignal.CapitalLetter), CreateCapitalState },
                                { new StateTransition(typeof(CapitalNoLetterState), KeySignal.CapitalNonLetter), CreateCapitalState },
                                { new StateTransition(typeof(CapitalNoLetterState), KeySignal.Modifier), CreateModifierState }
                            };
            return table;
        }

        /// <summary>
        /// Passes on the result's stored key event, which DefaultState sets to the Shift key
        /// pressed.
        /// </summary>
        private static IState CreateShiftState(OptimizationStateResult arg)
        {
            return new ShiftState(arg.SpecialKey);
        }

        /// <summary>
        /// Only Space and Back reach this factory through the table. The stored key event goes to
        /// SpaceState: it is null when DefaultState sent the Space, and it is the CapsLock event
        /// when CapitalLetterState sent it.
        /// </summary>
        private static IState CreateSkipState(OptimizationStateResult lastStateResult)
        {
            switch (lastStateResult.KeySignal)
            {
                case KeySignal.Space:
                    return new SpaceState(lastStateResult.SpecialKey);
                case KeySignal.Back:
                    return new BackspaceState();
                default:
                    throw new ArgumentOutOfRangeException(nameof(lastStateResult), @"Incorrect signal received during the keysequence optimization.");
            }
        }

        /// <summary>
        /// Picks the capital state from the signal; each one gets the stored CapsLock event so it
        /// can still write it later.
        /// </summary>
        private static IState CreateCapitalState(OptimizationStateResult lastStateResult)
        {
            switch (lastStateResult.KeySignal)
            {
                case KeySignal.Capital:
                    return new CapitalEntryState(lastStateResult.SpecialKey);
                case KeySignal.CapitalLetter:
                    return new CapitalLetterState(lastStateResult.SpecialKey);
                case KeySignal.CapitalNonLetter:
                    return new CapitalNoLetterState(lastStateResult.SpecialKey);
                default:
                    throw new ArgumentOutOfRangeException(nameof(lastStateResult), @"Incorrect signal received during the keysequence optimization.");
            }
        }

        /// <summary>
        /// Hands over the result's set itself, so the new ModifierState keeps updating the same
        /// set.
        /// </summary>
        private static IState CreateModifierState(OptimizationStateResult lastStateResult)
        {
            return new ModifierState(lastStateResult.ActiveModifiers);
        }

        private static IState CreateDefaultState(OptimizationStateResult dummyParam)
        {
            return new DefaultState();
        }

        /// <summary>
        /// Looks up the pair of the finished state's type and the signal. An unknown pair is logged
        /// with both values and throws InvalidOperationException.
        /// </summary>
        private static IState NextState(OptimizationStateResult context, Type currentState)
        {
            context.CheckNotNull(nameof(context));
            var stateTransition = new StateTransition(currentState, context.KeySignal);
            if (!transitionTable.TryGetValue(stateTransition, out Func<OptimizationStateResult, IState> tableEntry))
            {
                var message = $"Invalid transition state in keystroke optimization. Current state: {currentState}, Signal: {context.KeySignal}";
                logger.Error(message);
                throw new InvalidOperationException("Invalid transition state in keystroke optimization.");
            }

            return tableEntry(context);
        }

        /// <summary>
        /// The output builder and the helper are shared by every context, so all states write into
        /// one string in reading order.
        /// </summary>
        private string TranslateKeystrokesIntoString(IList<KeyValuePair<KeyEventArgs, bool>> keyEvents, int upDownEventRearrangeMaxDistance)
        {
            int i = 0;
            StringBuilder outputString = new StringBuilder();
            Keyboard.KeyEventToStringHelper keyEventHelper = new Keyboard.KeyEventToStringHelper();

            IState state = new DefaultState();
            // Called on the list itself before the first read; the one-argument overload passes 7
            // as the distance.
            Keyboard.RearrangeUpEvents(keyEvents, upDownEventRearrangeMaxDistance);

            var transitionContext = ReadKeyEventArg(keyEvents, keyEventHelper, outputString, ref i);
            while (transitionContext != null)
            {
                OptimizationStateResult result = state.Execute(transitionContext);
                // The next state is chosen from the type of the state that just ran, so the table
                // needs an entry for every signal each state can return.
                state = NextState(result, state.GetType());
                // With SkipRead the same context is kept, so the next state must return a non-skip
                // signal for it or the loop never advances; BackspaceState always returns Default.
                if (!result.SkipRead)
                {
                    transitionContext = ReadKeyEventArg(keyEvents, keyEventHelper, outputString, ref i);
                }
            }

            return (outputString.ToString());
        }

        public string GetSequenceFromKeyEvents(IList<KeyValuePair<KeyEventArgs, bool>> keyEvents)
        {
            return TranslateKeystrokesIntoString(keyEvents, 7);
        }

        public string GetSequenceFromKeyEvents(IList<KeyValuePair<KeyEventArgs, bool>> keyEvents, int upDownEventRearrangeMaxDistance)
        {
            return TranslateKeystrokesIntoString(keyEvents, upDownEventRearrangeMaxDistance);
        }

        /// <summary>
        /// Key of the transition table; two keys are equal when both the state type and the signal
        /// match.
        /// </summary>
        private class StateTransition
        {
            private readonly KeySignal onSignal;
            private readonly Type currentState;

            public StateTransition(Type currentState, KeySignal onSignal)
            {
                this.onSignal = onSignal;
                this.currentState = currentState;
            }

            public override int GetHashCode()
            {
                // A constant hash stays consistent with Equals; every key shares one bucket and is
                // told apart by Equals.
                return 42;
            }

            public override bool Equals(object obj)
            {
                var other = obj as StateTransition;
                return other != null && currentState == other.currentState && onSignal == other.onSignal;
            }
        }
    }
}
