namespace Ranorex.Core.Data {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Optimized provider for when all variable values are known at once.
	/// </summary>
	public class SimpleDataProvider : IDataProvider {

		/// <summary>
		/// Constructor. Takes all variable values up-front while allowing optimized access.
		/// </summary>
		public SimpleDataProvider(IDictionary<string, string> values) {
			this.values = values;
		}

		/// <summary>
		/// A readonly list of variable names
		/// </summary>
		public ICollection<CaseInsensitiveString> VariableNames {
			get {
				var names = new List<CaseInsensitiveString>();
				foreach (var kvp in values) {
					names.Add(kvp.Key);
				}
				return names;
			}
		}

		/// <summary>
		/// Gets the value for the variable with the specified name.
		/// </summary>
		/// <param name="variableName">Name of the variable for which the value is retrieved.</param>
		/// <returns>Value of the variable or null if no variable with the specified name is set.</returns>
		public string GetValue(CaseInsensitiveString variableName) {
			string ret;
			if (values.TryGetValue(variableName.ToString().ToLowerInvariant(), out ret)) {
				return ret;
			} else {
				return null;
			}
		}

		public void SetValue(CaseInsensitiveString variableName, string value) {
			throw new NotSupportedException();
		}

		private readonly IDictionary<string, string> values;

	}
}
