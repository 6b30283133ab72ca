namespace Ranorex
{
	/// <summary>
	/// The filter named by the <see cref="FlexObject"/> adapter's AdapterFilter attribute.
	/// </summary>
	public sealed class FlexObjectFilter
	{
	}
}
