using System;
using System.Linq;

namespace Ranorex.Plugin.Mobile.Tools.Android {
	/// <summary>
	/// Reads adb's output for failures that adb reports with a zero exit code (e.g. "Failure [INSTALL_...]").
	/// </summary>
	internal static class AdbOutputErrorDetector {
		public static bool IndicatesFailure(string adbOutput) {
			if(string.IsNullOrEmpty(adbOutput)) {
				return false;
			}
			return adbOutput.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(line => line.Trim())
				.Any(line => line.StartsWith("Failure", StringComparison.Ordinal) || line.StartsWith("Error:", StringComparison.Ordinal));
		}
	}
}
