namespace Ranorex
{
	/// <summary>
	/// The filter named by the <see cref="AirWindow"/> adapter's AdapterFilter attribute.
	/// </summary>
	public sealed class AirWindowFilter
	{
	}
}
