using System;

// this code addresses the following error:

// Severity	Code	Description	Project	File	Line	Suppression State
// Error FC027	An error occurred while scanning assembly [path]/bin/Debug/Ranorex.InstrumentationWizard.exe,: Could not find type 'System.Runtime.CompilerServices.RefSafetyRulesAttribute'
// Error FC027	An error occurred while scanning assembly [path]/bin/Debug/Ranorex.InstrumentationWizard.exe,: Could not find type 'Microsoft.CodeAnalysis.EmbeddedAttribute'

// see https://github.com/reactiveui/refit/issues/1437#issuecomment-1187191502 and
// https://learn.microsoft.com/en-us/dotnet/core/compatibility/interop/8.0/missing-refsafetyrulesattribute
namespace Microsoft.CodeAnalysis {
	/// <summary>
	/// Declared here so the scanning tool can resolve this type in the built assembly and the scan
	/// error quoted above goes away.
	/// </summary>
	internal sealed class EmbeddedAttribute : Attribute {
		public EmbeddedAttribute() { }
	}
}

namespace System.Runtime.CompilerServices {
	[AttributeUsage(
		AttributeTargets.Module,
		AllowMultiple = false,
		Inherited = false)]
	internal sealed partial class RefSafetyRulesAttribute : Attribute {
		/// <summary>
		/// Declared for the same reason, with only the constructor shape the module attribute
		/// needs.
		/// </summary>
		public RefSafetyRulesAttribute(int version) {
			this.Version = version;
		}
	}
}
