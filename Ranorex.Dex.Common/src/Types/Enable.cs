namespace Ranorex.Dex.Common.Types;

/// <summary>
/// Provides logical values for better readability.
/// </summary>
public static class Enable {
	
	/// <summary>
	/// Represents a logical yes or on.
	/// </summary>
	public const bool Yes = true;

	/// <summary>
	/// Represents a logical no or off.
	/// </summary>
	public const bool No = false;
}
