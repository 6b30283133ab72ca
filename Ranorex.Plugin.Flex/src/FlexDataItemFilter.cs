namespace Ranorex
{
	/// <summary>
	/// The filter named by the <see cref="FlexDataItem"/> adapter's AdapterFilter attribute.
	/// </summary>
	public sealed class FlexDataItemFilter
	{
	}
}
