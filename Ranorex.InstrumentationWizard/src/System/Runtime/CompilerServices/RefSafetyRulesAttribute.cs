namespace System.Runtime.CompilerServices {
	/// <summary>
	/// The rest of the module attribute declared beside the scanner workaround: the version it records.
	/// </summary>
	internal sealed partial class RefSafetyRulesAttribute {
		public int Version { get; }
	}
}
