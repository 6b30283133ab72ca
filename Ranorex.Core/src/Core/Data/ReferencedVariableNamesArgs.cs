namespace Ranorex.Core.Data {

	using System.Collections.Generic;

	/// <summary>
	/// ReferencedVariableNamesArgs encapsulates a list of variables.
	/// </summary>
	public class ReferencedVariableNamesArgs : System.EventArgs {


		/// <summary>
		/// Create a new instance of ReferencedVariableNamesEventArgs.
		/// </summary>
		/// <param name="variableNames">
		/// A list of referenced variable names.
		/// </param>
		/// <param name="container">
		/// The <see cref="IVariableBindingContainer"/> in which the variables referenced by
		/// variableNames are bound in.
		/// </param>
		public ReferencedVariableNamesArgs(ICollection<CaseInsensitiveString> variableNames, IVariableBindingContainer container) {
			VariableNames = variableNames;
			RequestCancelled = false;
			Container = container;
		}

		/// <summary>
		/// When true indicates that the event request has been cancelled.
		/// </summary>
		public bool RequestCancelled { get; set; }

		/// <summary>
		/// Read/write property that returns the Container
		/// </summary>
		public IVariableBindingContainer Container { get; private set; }

		/// <summary>
		/// Read/write property that returns the VariableNames.
		/// </summary>
		public ICollection<CaseInsensitiveString> VariableNames { get; private set; }
	}
}
