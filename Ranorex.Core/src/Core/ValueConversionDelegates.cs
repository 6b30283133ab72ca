namespace Ranorex.Core
{
	/// <summary>
	/// Converts a string to a value.
	/// </summary>
	public delegate object ValueFromStringDelegate(string value);

	/// <summary>
	/// Converts a value to a string.
	/// </summary>
	public delegate string ValueToStringDelegate(object value);
}
