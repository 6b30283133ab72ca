namespace Ranorex.Dex.Common.Dto {
	public static class OverallResultExtensions {
		/// <summary>
		/// The more severe of both; lower values are more severe.
		/// </summary>
		public static OverallResult CombineWith(this OverallResult r, OverallResult other) =>
			other < r ? other : r;

		public static bool Failed(this OverallResult r) =>
			r == OverallResult.Fatal || r == OverallResult.Error;

		public static bool FailedOrAborted(this OverallResult r) =>
			r.Failed() || r == OverallResult.Cancel;
	}
}
