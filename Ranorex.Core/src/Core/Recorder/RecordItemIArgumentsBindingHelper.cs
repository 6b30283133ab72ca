/*
 * Merges a record item's base binding behaviour with the bindings held by its arguments and by its
 * return variable. The callers pass in the base results, either as a flag, a delegate or a name
 * list, and these helpers add what the arguments and return variable contribute.
 */
using System;
using System.Collections.Generic;
namespace Ranorex.Core.Recorder
{
	internal static class RecordItemIArgumentsBindingHelper
	{
		public static bool HasBindings<T>(T recordItemWithArguments, bool baseHasBindings)
			where T : RecordItem, IArguments
		{
			return baseHasBindings || recordItemWithArguments.Arguments.HasBindings;
		}
		public static bool RenameVariableInBindings<T>(T recordItemWithArguments,
			CaseInsensitiveString oldName,
			CaseInsensitiveString newName,
			Func<CaseInsensitiveString, CaseInsensitiveString, bool> baseRenameVariableInBindings)
			where T : RecordItem, IArguments
		{
			// The non-short-circuit | makes sure all three renames run. With || instead, a
			// successful base rename would skip the argument and return-variable renames.
			return baseRenameVariableInBindings(oldName, newName) |
				recordItemWithArguments.Arguments.RenameArgumentVariableInBindings(oldName, newName) |
				RenameReturnValue(recordItemWithArguments, oldName, newName);
		}
		public static ICollection<CaseInsensitiveString> GetBoundVariableNames<T>(T recordItemWithArguments, IEnumerable<CaseInsensitiveString> baseBoundVariableNames)
			where T : RecordItem, IArguments
		{
			// Names are appended in order: base, then arguments, then return variable. Duplicates
			// are kept as they are.
			var list = new List<CaseInsensitiveString>(baseBoundVariableNames);
			list.AddRange(recordItemWithArguments.Arguments.GetBoundVariableNames());
			list.AddRange(GetBoundReturnVariable(recordItemWithArguments));
			return list;
		}
		internal static ICollection<CaseInsensitiveString> GetBoundReturnVariable<T>(T recordItemWithArguments)
			where T : RecordItem, IReturnVariable
		{
			var list = new List<CaseInsensitiveString>();
			// The list stays empty when ReturnVariable is null or its text form is empty.
			if (((IReturnVariable)recordItemWithArguments)?.ReturnVariable != null && !string.IsNullOrEmpty($"{recordItemWithArguments.ReturnVariable}"))
			{
				list.Add(recordItemWithArguments.ReturnVariable);
			}
			return list;
		}
		internal static bool RenameReturnValue<T>(T recordItemWithArguments, CaseInsensitiveString oldName, CaseInsensitiveString newName)
			where T : RecordItem, IReturnVariable
		{
			// Returns true only when the return variable matched oldName and was replaced.
			if (recordItemWithArguments.ReturnVariable == oldName)
			{
				recordItemWithArguments.ReturnVariable = newName;
				return true;
			}
			return false;
		}
	}
}
