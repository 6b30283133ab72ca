namespace ICSharpCode.StartPage.UI {
	/// <summary>
	/// Base class of the style sheet template: the text it writes, and the culture-invariant
	/// conversion of the values it writes.
	/// </summary>
	public class StyleSheetBase {
		private global::System.Text.StringBuilder generationEnvironment;
		private readonly ToStringInstanceHelper toStringHelper = new ToStringInstanceHelper();

		/// <summary>
		/// The text written so far
		/// </summary>
		protected global::System.Text.StringBuilder GenerationEnvironment {
			get {
				if (this.generationEnvironment == null) {
					this.generationEnvironment = new global::System.Text.StringBuilder();
				}
				return this.generationEnvironment;
			}
			set {
				this.generationEnvironment = value;
			}
		}

		public ToStringInstanceHelper ToStringHelper {
			get {
				return this.toStringHelper;
			}
		}

		public void Write(string textToAppend) {
			if (!string.IsNullOrEmpty(textToAppend)) {
				this.GenerationEnvironment.Append(textToAppend);
			}
		}

		/// <summary>
		/// Converts values to text in the invariant culture, or in the one set
		/// </summary>
		public class ToStringInstanceHelper {
			private global::System.IFormatProvider formatProvider = global::System.Globalization.CultureInfo.InvariantCulture;

			public global::System.IFormatProvider FormatProvider {
				get {
					return this.formatProvider;
				}
				set {
					if (value != null) {
						this.formatProvider = value;
					}
				}
			}

			public string ToStringWithCulture(object objectToConvert) {
				if (objectToConvert == null) {
					throw new global::System.ArgumentNullException("objectToConvert");
				}
				var convertible = objectToConvert as global::System.IConvertible;
				return convertible != null ? convertible.ToString(this.formatProvider) : objectToConvert.ToString();
			}
		}
	}
}
