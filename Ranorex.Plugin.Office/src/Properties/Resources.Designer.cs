namespace Properties {

	/// <summary>
	/// Strongly typed access to the plugin's resources.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCode]
	internal class Resources {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources() {
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					resourceMan = new global::System.Resources.ResourceManager("Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static string AutoRangeText {
			get {
				return ResourceManager.GetString("AutoRangeText", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap ExcelApp {
			get {
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ExcelApp", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap ExcelWorkBook {
			get {
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ExcelWorkBook", resourceCulture);
			}
		}

		internal static string FailedToInitWorkbook {
			get {
				return ResourceManager.GetString("FailedToInitWorkbook", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap WordApp {
			get {
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("WordApp", resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap WordDoc {
			get {
				return (global::System.Drawing.Bitmap)ResourceManager.GetObject("WordDoc", resourceCulture);
			}
		}
	}
}
