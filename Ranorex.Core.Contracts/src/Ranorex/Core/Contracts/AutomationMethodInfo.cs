/*
 * Names an automation method together with its argument descriptions. Two instances are equal when
 * the names match and the argument lists match element by element, which by
 * AutomationArgumentInfo's rules compares only argument names and types.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Ranorex.Core.Contracts
{
	[Serializable]
	public struct AutomationMethodInfo
	{
		public AutomationMethodInfo(string name, params AutomationArgumentInfo[] arguments)
		{
			Name = name ?? throw new System.ArgumentNullException(nameof(name));
			Arguments = arguments ?? throw new System.ArgumentNullException(nameof(arguments));
		}
         
		public string Name { get; }
		public AutomationArgumentInfo[] Arguments { get; }

		public override string ToString()
		{
			// A method "Click" with Int32 and String arguments prints as "Click: (Int32,String)".
			return string.Format(CultureInfo.InvariantCulture, "{0}: ({1})", Name,
				string.Join(",", Arguments.Select(x => x.Type).ToArray()));
		}

        public override bool Equals(object obj)
        {
            var other = obj as AutomationMethodInfo?;
			// An object of any other type becomes a null nullable, so the comparison yields false.
			return other?.Equals(this) == true;
		}

        public bool Equals(AutomationMethodInfo other)
        {
            return other.Name.Equals(Name) && other.Arguments.SequenceEqual(Arguments);
        }

		public override int GetHashCode()
		{
            return HashHelper.HashCode(Name, HashHelper.HashCode(Arguments));
		}
	}
}
