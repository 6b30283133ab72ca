/*
 * Describes one browser choice: a value naming the browser and a label returned by ToString. Two
 * choices are equal when their values match ignoring case. The hash code uses the same comparer,
 * so equal choices hash alike.
 */
namespace Ranorex.Plugin.Controls {
	using System;
	using Ranorex.Mvvm;

	internal sealed class OpenBrowserViewModel : Bindable {

		public OpenBrowserViewModel(string value, string displayName) {
			this.Value = value;
			this.DisplayName = displayName;
		}

		public string DisplayName { get; }
		public string Value { get; }

		public bool Equals(OpenBrowserViewModel other) {
			if(other == null)
				return false;

			return Value.Equals(other.Value, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj) {
			return Equals(obj as OpenBrowserViewModel);
		}

		public override int GetHashCode() {
			return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
		}

		public override string ToString() {
			return DisplayName;
		}
	}
}
