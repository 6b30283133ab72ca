/*
 * Pairs a quick-action kind with a command that casts its parameter to RecordItemViewModel,
 * passing null when the cast fails, and then runs the action.
 */
using System;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls
{
	internal class QuickAction
	{
		public QuickActionType ActionType { get; }
		public DelegateCommand Command { get; }

		public QuickAction(QuickActionType type, Action<RecordItemViewModel> action)
		{
			Command = new DelegateCommand(o => action(o as RecordItemViewModel));
			ActionType = type;
		}
	}
}
