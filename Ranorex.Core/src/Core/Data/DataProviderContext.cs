namespace Ranorex.Core.Data {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// An implementation of .NET's <see cref="System.IDisposable"/> supporting the using-statement on the current <see cref="IDataProvider"/>.
	/// </summary>
	public sealed class DataProviderContext : IDisposable {

		/// <summary>
		/// The provider used when the stack of <see cref="IDataProvider"/>s is empty.
		/// </summary>
		private static readonly IDataProvider dummyProvider = new DummyDataProvider();

		[ThreadStatic]
		private static Stack<IDataProvider> _providers;
		private bool disposed;

		/// <summary>
		/// A wrapper class implementing the <see cref="IDataProvider"/> interface, serves as porvider in case no other provider is present.
		/// </summary>
		public class DummyDataProvider : IDataProvider {
			/// <summary>
			/// Contains a names of variables from current <see cref="IDataProvider"/>
			/// </summary>
			public ICollection<CaseInsensitiveString> VariableNames {
				get { return new List<CaseInsensitiveString>(); }
			}

			/// <summary>
			/// Gets the value of the variable determined by the passed variable name.
			/// </summary>
			/// <param name="variableName"> 
			/// The name of the variable to get the value from.
			/// </param>
			/// <returns>
			///  Always null.
			/// </returns>
			public string GetValue(CaseInsensitiveString variableName) {
				return null;
			}

			/// <summary>
			/// Ignores the passed value.
			/// </summary>
			/// <param name="variableName"> 
			/// The name of the variable to set the value in.
			/// </param>
			/// <param name="value">
			/// The value to be set.
			/// </param>
			public void SetValue(CaseInsensitiveString variableName, string value) { }
		}

		/// <summary>
		/// Creates a new <see cref="DataProviderContext"/> with the passed <see cref="IDataProvider"/> on top of the stack.
		/// </summary>
		/// <param name="dataProvider">
		/// The <see cref="IDataProvider"/> to add to the stack.
		/// </param>
		public DataProviderContext(IDataProvider dataProvider) {
			if (dataProvider == null) {
				throw new System.ArgumentNullException(nameof(dataProvider));
			}

			Push(dataProvider);
		}

		/// <summary>
		/// Returns the topmost data provider of the <see cref="Providers"/> stack, or a dummy provider if the stack is empty.
		/// </summary>
		public static IDataProvider Current {
			get {
				// default implementation returns null, but hardcoded getters might
				// want a dummy value
				return Providers.Count > 0 ? Providers.Peek() : dummyProvider;
			}
		}

		/// <summary>
		/// Returns the per-thread stack of <see cref="IDataProvider"/>.
		/// </summary>
		private static Stack<IDataProvider> Providers {
			get {
				if (_providers == null)
					_providers = new Stack<IDataProvider>();
				return _providers;
			}
		}

		/// <summary>
		/// Adds an <see cref="IDataProvider"/> on top of the stack of the current thread.
		/// </summary>
		/// <param name="provider">
		/// The <see cref="IDataProvider"/> to add.
		/// </param>
		public static void Push(IDataProvider provider) {
			Providers.Push(provider);
		}

		/// <summary>
		/// Removes the topmost <see cref="IDataProvider"/> from the stack.
		/// </summary>
		/// <returns>
		/// Returns the removed <see cref="IDataProvider"/>.
		/// </returns>
		public static IDataProvider Pop() {
			return Providers.Pop();
		}

		/// <summary>
		/// Removes the topmost <see cref="IDataProvider"/> from the stack of <see cref="Providers"/>.
		/// </summary>
		public void Dispose() {
			if (disposed) {
				return;
			}

			disposed = true;
			Pop();
		}
	}
}
