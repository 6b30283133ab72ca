namespace Ranorex.Tools.Logic.Merging
{
	// Wanted to reuse this, even though naming is not directly fitting.
	enum DiffMode
	{
		/// <summary>
		/// Explicit values keep the numeric mapping stable wherever the mode is stored or compared
		/// as an integer.
		/// </summary>
		Left = 0,
		Right = 1,
	}
}
